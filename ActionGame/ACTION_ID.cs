// The action tables name the frame event IDs ACTION_ID.
global using ACTION_ID = ActionGame.FrameEventID;

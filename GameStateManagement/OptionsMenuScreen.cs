/*
 * Builds an options menu in which selecting an entry cycles one setting and then rewrites every
 * entry label from the current values. The settings live in static fields or in Application and
 * SoundManager, so a later instance of this screen builds its labels from the values left by an
 * earlier one. Entries are added in a fixed order ending with Back, which closes the screen
 * through OnCancel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using static ActionGame.GameSound;
using SyriVo;

namespace GameStateManagement
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    public class OptionsMenuScreen : MenuScreen
    {
		enum Ungulate
		{
			BactrianCamel,
			Dromedary,
			Llama,
		}


        MenuEntry ungulateMenuEntry;
        MenuEntry languageMenuEntry;
		MenuEntry frobnicateMenuEntry;
		MenuEntry stageMenuEntry;
		MenuEntry bgmMenuEntry;
		MenuEntry soundMenuEntry;


        /// <summary>
        /// Static, so the choice survives closing and reopening the screen.
        /// </summary>
        static Ungulate currentUngulate = Ungulate.Dromedary;
        static string[] languages = { "C#", "French", "Deoxyribonucleic acid" };
        static int currentLanguage = 0;
        public static bool s_isFirstPause = false;

        public OptionsMenuScreen()
            : base("Options")
        {
            // Create our menu entries.
            ungulateMenuEntry = new MenuEntry(string.Empty);
            languageMenuEntry = new MenuEntry(string.Empty);
            frobnicateMenuEntry = new MenuEntry(string.Empty);
			stageMenuEntry = new MenuEntry(string.Empty);
			bgmMenuEntry = new MenuEntry(string.Empty);
			soundMenuEntry = new MenuEntry(string.Empty);

            // Labels can only be set here, after all six entry objects exist, because
            // SetMenuEntryText writes to each of them.
            SetMenuEntryText();

            var back = new MenuEntry("Back");

            // Hook up menu event handlers.
            ungulateMenuEntry.Selected += UngulateMenuEntrySelected;
            languageMenuEntry.Selected += LanguageMenuEntrySelected;
            frobnicateMenuEntry.Selected += FrobnicateMenuEntrySelected;
			stageMenuEntry.Selected += StageMenuEntrySelected;
			bgmMenuEntry.Selected += BgmMenuEntrySelected;
			soundMenuEntry.Selected += SoundMenuEntrySelected;
			back.Selected += OnCancel;
            

            // Add entries to the menu.
            MenuEntries.Add(ungulateMenuEntry);
            MenuEntries.Add(languageMenuEntry);
            MenuEntries.Add(frobnicateMenuEntry);
			MenuEntries.Add(stageMenuEntry);
			MenuEntries.Add(bgmMenuEntry);
			MenuEntries.Add(soundMenuEntry);
			MenuEntries.Add(back);
        }

        void SetMenuEntryText()
        {
            ungulateMenuEntry.Text = "Preferred ungulate: " + currentUngulate;
            languageMenuEntry.Text = "Language: " + languages[currentLanguage];
            frobnicateMenuEntry.Text = "FirstPause: " + (s_isFirstPause ? "ON" : "OFF");
			stageMenuEntry.Text = "Stage: " + SyriVo.Application.CurrentStage;
			bgmMenuEntry.Text = "BGM Volume: " + SoundManager.BGMVolume;
			soundMenuEntry.Text = "SE Volume: " + SoundManager.SoundVolume;
        }

        //----------------------------------------------------------------
        void UngulateMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
			// Steps through the enum in declaration order and wraps from Llama back to
			// BactrianCamel. From the default Dromedary, two selections give Llama and then
			// BactrianCamel.
			currentUngulate = (Ungulate)((int)(currentUngulate + 1));
			if (currentUngulate > Ungulate.Llama)
            {
				currentUngulate = Ungulate.BactrianCamel;
            }
            SetMenuEntryText();
        }
        void LanguageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The modulo keeps the index inside the languages array. Index 2 plus one wraps to 0.
            currentLanguage = (currentLanguage + 1) % languages.Length;
            SetMenuEntryText();
        }
        void FrobnicateMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            s_isFirstPause = !s_isFirstPause;
            SetMenuEntryText();
        }
		void StageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Stages count from 1. The selection after MAX_STAGE returns to stage 1.
			SyriVo.Application.CurrentStage++;
			if (SyriVo.Application.CurrentStage > SyriVo.Application.MAX_STAGE)
			{
				SyriVo.Application.CurrentStage = 1;
			}
			SetMenuEntryText();
		}
		void BgmMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			SoundManager.BGMVolume += 0.1f;
			// Adding 0.1f ten times from 0 lands slightly above 1.0 because of float rounding. The
			// 1.05 bound keeps that value, and the next step (about 1.1) wraps the volume to 0.
			if (SoundManager.BGMVolume > 1.05f)
			{
				SoundManager.BGMVolume = 0.0f;
			}
			SetMenuEntryText();
		}
		void SoundMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
			// Uses the same cycle as the BGM volume: steps of 0.1 up to about 1.0, then back to 0.
			SoundManager.SoundVolume += 0.1f;
			if (SoundManager.SoundVolume > 1.05f)
			{
				SoundManager.SoundVolume = 0.0f;
			}
			SetMenuEntryText();
		}
	}
}

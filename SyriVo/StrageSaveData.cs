/*
 * Holds save data as public read/write properties over fields, so XmlSerializer can write and read
 * it; most arrays have one slot per StageMode. TotalPlayTime is excluded from XML and is carried
 * instead as its string form through TotalPlayTimeString. The constructor fills defaults: zeroed
 * per-mode arrays, a zero play time, an empty file name, wide display mode and both hints on.
 */
using System.Xml.Serialization;
using System;

namespace SyriVo
{
	[System.Serializable]
	public class StrageSaveData
	{

		public int[] CurrentStage
		{
			get { return this.currentStage; }
			set { this.currentStage = value; }
		}
		public int[] ClearedStage
		{
			get { return this.clearedStage; }
			set { this.clearedStage = value; }
		}
		public int[] HiScore
		{
			get { return this.hiScore; }
			set { this.hiScore = value; }
		}
		public float[][] BestTime
		{
			get { return this.bestTime; }
			set { this.bestTime = value; }
		}
		public float[] ModeBestTime
		{
			get { return this.modeBestTime; }
			set { this.modeBestTime = value; }
		}
		public int PlayCount
		{
			get { return this.playCount; }
			set { this.playCount = value; }
		}
		[XmlIgnoreAttribute]
		public TimeSpan TotalPlayTime
		{
			get { return this.totalPlayTime; }
			set { this.totalPlayTime = value; }
		}
		/// <summary>
		/// The getter writes TimeSpan.ToString, which TimeSpan.Parse reads back; for example,
		/// "01:30:00" becomes 90 minutes.
		/// </summary>
		public String TotalPlayTimeString
		{
			get { return this.totalPlayTime.ToString(); }
			set
			{
				TimeSpan time = new TimeSpan();
				// If Parse throws, the finally block still stores the zero TimeSpan before the
				// exception leaves the setter.
				try
				{
					time = TimeSpan.Parse(value);
				}
				finally
				{
					this.totalPlayTime = time;
				}
			}
		}
		public bool[] HaveAvatar
		{
			get { return this.haveAvatar; }
			set { this.haveAvatar = value; }
		}
		public bool[] HaveDokuro
		{
			get { return this.haveDokuro; }
			set { this.haveDokuro = value; }
		}
		public int AvatarID
		{
			get { return this.avatarID; }
			set { this.avatarID = value; }
		}
		public bool IsKillerHint
		{
			get { return this.isKillerHint; }
			set { this.isKillerHint = value; }
		}
		public bool IsHeartHint
		{
			get { return this.isHeartHint; }
			set { this.isHeartHint = value; }
		}
		public float[][] EditParams
		{
			get { return this.editParams; }
			set { this.editParams = value; }
		}
		public string FileName
		{
			get { return this.fileName; }
			set { this.fileName = value; }
		}

		public bool DisplayModeWide
		{
			get { return this.m_DisplayModeWide; }
			set { this.m_DisplayModeWide = value; }
		}

		public StrageSaveData()
		{
			// One slot per StageMode; bestTime rows have 11 or 9 entries depending on the mode.
			this.currentStage = new int[(int)ActionGame.StageMode.Count];
			this.clearedStage = new int[(int)ActionGame.StageMode.Count];
			this.hiScore = new int[(int)ActionGame.StageMode.Count];
			// The row count is fixed at seven rather than sized by StageMode.Count like the arrays
			// above.
			this.bestTime = new float[7][] {
				new float[11], new float[9], new float[9], new float[9], 
				new float[9], new float[11], new float[11] };
			this.modeBestTime = new float[(int)ActionGame.StageMode.Count];
			this.playCount = 0;
			this.totalPlayTime = new TimeSpan();
			this.fileName = string.Empty;
			this.m_DisplayModeWide = true;
			this.avatarID = 0;
			this.isKillerHint = true;
			this.IsHeartHint = true;
		}
		int[] currentStage;
		int[] clearedStage;
		int[] hiScore;
		float[][] bestTime;
		float[] modeBestTime;
		int playCount;
		TimeSpan totalPlayTime;
		bool[] haveAvatar;
		bool[] haveDokuro;
		int avatarID;
		bool isKillerHint;
		bool isHeartHint;
		float[][] editParams;

		private string fileName;
		bool m_DisplayModeWide;
	}
}

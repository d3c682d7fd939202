using System.Threading;

using ActionGame;

namespace SyriVo
{
		public static class ActorUpdator
		{
				#region スレッド間共有

				//スレッド間共有の情報をまとめたクラス
				private class UpdateThreadData
				{
						public volatile bool		m_threadEnd		= false;
						public volatile bool		m_updatePatch	= false;
						public volatile bool		m_threadPause	= true;
				}

				#endregion

				#region プロパティ

				//////////////////////////////////////////////////
				//	プロパティ
		
				public static bool		Enable
				{
						get{		return	m_enable;		}
						set{		m_enable	= value;	}
				}

				#endregion


		/// <summary>
		/// Kept from when the worker was pinned to this hardware thread index; nothing pins it now.
		/// </summary>
		private static int[]	m_useThread = new int[]{3};
		//スレッドの管理 

		static public void start_update()
		{
				if(Enable)
				{
						// This is cleared before the thread is created or resumed, so a new worker
						// does not exit at once after end_thread.
						m_updateData.m_threadEnd	= false;
						//スレッドを生存させるとともに
						//パッチ更新スレッドにと司令させる。
				
						//スレッドが無かった場合は生成。
						if(m_updateThread == null)	
						{
								m_updateThread = new Thread(update_actor_thread);//スレッド設定
								m_updateThread.Priority = ThreadPriority.Highest;
								m_updateThread.Start();//スレッドの実行
						}
						// The pause flag is cleared last, so the worker starts one pass over the
						// scene's actors.
						m_updateData.m_threadPause	= false;//スレッド実行
				}
		}

		static public void end_thread()
		{
				m_updateData.m_threadPause	= true;//スレッド停止
				m_updateData.m_updatePatch	= false;//アップデート停止 
				m_updateData.m_threadEnd	= true;//終了

				// Waits for the worker to leave its loop on m_threadEnd, so a start_update that
				// follows cannot clear the flag before it is seen.
				m_updateThread?.Join();
				m_updateThread	= null;
		}

		static public void start_update_avatar()
		{
				if(Enable)
				{
						m_updateData.m_updatePatch	= true;//スレッド実行 

				}
		}

		/// <summary>
		/// This spins until the worker has set the pause flag again, which marks its pass as done.
		/// The return value is only the spin count.
		/// </summary>
		static public int	wait_for_update()
		{
				int	time=0;
				while(true)
				{
						bool bRet = true;
						if(!m_updateData.m_threadPause)bRet = false;
						if(bRet)	break;
						++time;//処理自体に意味はない
				}
				return time;
		}
		static Thread	m_updateThread	= null;

		//スレッド間共有の情報
		static UpdateThreadData	m_updateData	= new UpdateThreadData();

		/// <summary>
		/// パッチ更新スレッド
		/// 生成されたパッチを更新する
		/// このスレッドがメインスレッド
		/// </summary>
		static public void update_actor_thread()
		{
				while(true)
				{
						if(m_updateData.m_threadPause)
						{
								while(m_updateData.m_threadPause)
								{
										Thread.Sleep(0);
										if(m_updateData.m_threadEnd)	break;
								}
						}
						//スレッドの終了
						if(m_updateData.m_threadEnd)	return;
			
						//メインスレッドとの同期を禁止する

						foreach (Actor act in Application.Scene.Actors)
						{
								act.release_patch_update_wait();
						}

						// The worker pauses itself after every pass, so each start_update runs
						// exactly one pass.
						m_updateData.m_threadPause	= true;
						m_updateData.m_updatePatch	= false;
				}
		}

		private static bool			m_enable = false;
		
	}

}

/*
 * Init stores the callbacks that give the session number and game count, say whether the window
 * may open now and open it. Show runs CanShow and, when it passes, reports "shown" and calls the
 * window callback. The window's answer comes back through HighAction, LowAction or NoAction, each
 * of which writes its result to PlayerPrefs, saves and reports it as ("rater", action) through the
 * analytics action if one was set.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Rater.Standard
{
	//
	// Asks for a rating once the player has come back often enough. The trigger, from the project
	// parameters, is "<sessions>,<games>": the window may show from that session and game count on.
	// A rating or a refusal is final; "later" waits for the next session.
	public class StandardRaterBase<T> where T : StandardRaterBase<T>, new()
	{
		const string AnswerKey		= "rater_answer";
		const string LaterKey		= "rater_later_session";
		const string Rated			= "rated";
		const string Declined		= "declined";

		/// <summary>
		/// Made on first use of Instance through T's parameterless constructor; there is one per
		/// closed type T.
		/// </summary>
		static T instance;
		Func<int> session;
		Func<int> gameCounter;
		Func<bool> canShowWindow;
		Action showWindow;
		Action<string, string> reportAction;

		public static T Instance
		{
			get
			{
				if( instance == null ) instance = new T();
				return instance;
			}
		}
		//
		//
		public virtual void Init()
		{
		}
		//
		//
		public void Init( Func<int> session, Func<int> gameCounter, Func<bool> canShowWindow, Action showWindow )
		{
			this.session		= session;
			this.gameCounter	= gameCounter;
			this.canShowWindow	= canShowWindow;
			this.showWindow		= showWindow;
		}
		//
		//
		public void SetAnalyticsAction( Action<string, string> reportAction )
		{
			this.reportAction	= reportAction;
		}
		//
		//
		public bool CanShow( string trigger )
		{
			// Before Init the session callback is null, so nothing shows; an empty trigger also
			// never shows.
			if( session == null || string.IsNullOrEmpty( trigger ) ) return false;
			string answer = PlayerPrefs.GetString( AnswerKey, string.Empty );
			if( answer == Rated || answer == Declined ) return false;
			// NoAction stores the session it was given in, and an unset key reads -1, which
			// passes. "Later" in session 5 blocks session 5; session 6 may show again.
			if( PlayerPrefs.GetInt( LaterKey, -1 ) >= session() ) return false;

			string[] parts = trigger.Split( ',' );
			int minSessions, minGames;
			// Anything but two whole numbers fails: "3,2" needs session 3 or more and 2 games or
			// more, while "3" or "3,x" never shows.
			if( parts.Length != 2 || !int.TryParse( parts[ 0 ], out minSessions ) || !int.TryParse( parts[ 1 ], out minGames ) ) return false;
			return session() >= minSessions && gameCounter() >= minGames && canShowWindow();
		}
		//
		//
		public void Show( string trigger )
		{
			if( !CanShow( trigger ) ) return;
			Report( "shown" );
			showWindow();
		}
		//
		//
		public void HighAction()
		{
			PlayerPrefs.SetString( AnswerKey, Rated );
			PlayerPrefs.Save();
			Report( "high" );
		}
		//
		//
		public void LowAction()
		{
			PlayerPrefs.SetString( AnswerKey, Declined );
			PlayerPrefs.Save();
			Report( "low" );
		}
		//
		//
		public void NoAction()
		{
			PlayerPrefs.SetInt( LaterKey, session() );
			PlayerPrefs.Save();
			Report( "later" );
		}
		//
		//
		void Report( string action )
		{
			if( reportAction != null ) reportAction( "rater", action );
		}
	}
}

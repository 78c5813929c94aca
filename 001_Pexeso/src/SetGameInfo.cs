using System.Collections.Generic;

using Xamarin.Forms;

namespace Pexeso
{
	/// <summary>
	/// Everything needed to play one set: the cards dealt, the shared back side and the sounds for
	/// game events.
	/// </summary>
	public class SetGameInfo
	{
		public List<CardFiles> CardsForGame { get; set; } // sada karet pro hru
		public CardFiles Back { get; set; } // zadni strana karty
		public CardFileInfoAudio TurnCard { get; set; } // otoceni karet pri startu hry
		public CardFileInfoAudio PairYes { get; set; } // odkryti dvojice
		public CardFileInfoAudio PairNo { get; set; } // neodkryti dvojice
		public CardFileInfoAudio EndHuman { get; set; } // konec hry clovekem
		public CardFileInfoAudio EndComputer { get; set; } // konec hry pocitacem
		public CardFileInfoAudio EndBoth { get; set; } // konec hry oba

		/// <summary>
		/// Zero when no card list has been assigned yet, so callers need no null check.
		/// </summary>
		public int CardsForGameCount => CardsForGame?.Count ?? 0;
	}
}

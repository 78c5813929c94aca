/*
 * Chooses moves for a computer player in a pairs game, where each card has a PairCode and a Turned
 * flag, by estimating how likely the player is to recall each card's position from the turn
 * history. CalcPs turns that history into a recall probability per card, decayed by how many turns
 * ago the card was seen, and NormalizeMemory maps the player's Memory setting onto the decay
 * factor. GetRandomCard1 picks a first card and, when a remembered pair wins its random rolls,
 * also returns the second. GetRandomCard2 picks a second card for a given first one. Both fall
 * back to SelectUnknownCard, and the shared Rnd supplies every random draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pexeso
{
    public class AiUtils
    {
        public static Random Rnd = new Random();

        static double Rkruznice = Math.Sqrt(2);

        /// <summary>
        /// With Rkruznice = √2 this is about 0.048, and Yctverce below is about 0.366; these
        /// offsets make NormalizeMemory map 0 to 0 and 1 to 1.
        /// </summary>
        static double Xctverce = ((2 * Rkruznice - 1 - Math.Sqrt(2 * Rkruznice * Rkruznice - 1)) / 2); // (2Rkrużnica-1-pierwiastek kwadratowy(2*Rkrużnica*Rkrużnica - 1))/2

        static double Yctverce = Rkruznice - (Xctverce + 1);

        public static double GetRnd()
        {
            var result = Rnd.NextDouble();
            // NextDouble can return 0; that draw is replaced by one from a new generator, so
            // IsInMemory(0) passes only if the second draw is also 0.
            if (result == 0)
            {
                Rnd = new Random();
                result = Rnd.NextDouble();
            }
            return result;
        }

        public static double NormalizeMemory(double memory)
        {
            // Follows a circular arc: for memory 0, the Acos argument is about -0.966 and the
            // result is about 0.366·… − 0.366 ≈ 0; for memory 1, the argument is about -0.259 and
            // the result is 1.366 − 0.366 = 1.
            return Math.Sin(Math.Acos(((memory + Xctverce) / Rkruznice) - 1)) * Rkruznice - Yctverce;
        }

        public static Dictionary<CardControl, double> CalcPs(List<CardControlTurn> turnedCardsHistory, int turn, double memoryN)
        {

            var dictionary = new Dictionary<CardControl, double>();

            foreach (var cardTurned in turnedCardsHistory)
            {
                if (cardTurned.Card.Turned)
                    continue;

                // Turn may be fractional, such as the negative half-steps from AllCardsShowed, so
                // Pow can get a non-integer exponent; the clamp keeps even a card seen this turn
                // at no more than memoryN.
                var diff = turn - cardTurned.Turn;
                if (diff < 1)
                    diff = 1;

                var p = 1d;
                p *= Math.Pow(memoryN, diff);

                if (dictionary.ContainsKey(cardTurned.Card))
                    p += (1 - p) * dictionary[cardTurned.Card];
                dictionary[cardTurned.Card] = p;
            }

            return dictionary;
        }

        /// <summary>
        /// Seeds the history as if every card had already been shown, using turns at or before 0 so
        /// they decay like older sightings.
        /// </summary>
        public static void AllCardsShowed(List<CardControl> cards, List<CardControlTurn> turnedCardsHistory)
        {
            var twoPairCards =
                    cards.GroupBy(c => c.PairCode)
                        .Where(g => g.Count() == 2)
                        .OrderBy(g => GetRnd())
                        .Select(g => new { Key = g.Key, Cards = g.ToArray() });

            var turn = 0d;

            // With 16 cards, 4 random complete pairs are shown together at turns 0, -0.5, -1 and
            // -1.5, so these start out matchable.
            foreach (var pairToTurn in twoPairCards.Take((int)(cards.Count * 0.25)))
            {
                turnedCardsHistory.Add(new CardControlTurn { Card = pairToTurn.Cards[0], Turn = turn });
                turnedCardsHistory.Add(new CardControlTurn { Card = pairToTurn.Cards[1], Turn = turn });
                turn -= 0.5;
            }

            var toTurn =
                cards.Where(c => !turnedCardsHistory.Any(t => t.Card == c))
                    .OrderBy(c => GetRnd())
                    .ToList();

            // Reads two cards per step, so the cards left over after the pairs must be even in
            // number.
            for (int i = 0; i < toTurn.Count; i += 2)
            {
                turnedCardsHistory.Add(new CardControlTurn { Card = toTurn[i], Turn = turn });
                turnedCardsHistory.Add(new CardControlTurn { Card = toTurn[i + 1], Turn = turn });
                turn -= 0.5;
            }


        }

        public static CardControl GetRandomCard1(List<CardControl> cards, List<CardControlTurn> turnedCardsHistory, int turn, Player player, out CardControl secondCard)
        {
            secondCard = null;

            var ps = CalcPs(turnedCardsHistory, turn, NormalizeMemory(player.Settings.Memory));

            // Only pairs where both unturned cards appear in the history qualify; the
            // best-remembered pairs on average are tried first, with the earlier-turned card
            // first.
            var pair =
                ps.Where(c => !c.Key.Turned)
                    .GroupBy(c => c.Key.PairCode)
                    .Where(g => g.Count() == 2)
                    .Select(g => new { Key = g.Key, AvgZ = g.Average(w => w.Value), Cards = g.Select(l => l.Key).OrderBy(a => a.LastTurned).ToArray() })
                    .OrderByDescending(x => x.AvgZ);

            foreach (var item in pair)
            {
                // Each pair gets its own roll per card, so a failed roll on the best pair can
                // still let a weaker pair through.
                if (IsInMemory(Utils.Get(ps, item.Cards[0])) &&
                    IsInMemory(Utils.Get(ps, item.Cards[1])))
                {
                    secondCard = item.Cards[1];
                    return item.Cards[0];
                }
            }

            return SelectUnknownCard(cards, player, ps);
        }

        public static CardControl GetRandomCard2(List<CardControl> cards, List<CardControlTurn> turnedCardsHistory, int turn, Player player, CardControl firstCard)
        {
            // The normalized Memory setting is the retention factor, as in GetRandomCard1.
            var ps = CalcPs(turnedCardsHistory, turn, NormalizeMemory(player.Settings.Memory));

            // LastTurned >= 0 restricts this to a partner that has been seen before; it is then
            // chosen only if a roll on its recall probability succeeds.
            var pair1 = cards.FirstOrDefault(x => x.LastTurned >= 0 && x.PairCode == firstCard.PairCode && x != firstCard && !x.Turned);

            if (pair1 != null && IsInMemory(Utils.Get(ps, pair1)))
            {
                return pair1;
            }

            return SelectUnknownCard(cards, player, ps);
        }


        public static CardControl GetRandomCard(List<CardControl> cards)
        {
            var i = -1;
            // Rejection sampling only ends on an unturned card, so at least one card must have
            // Turned false.
            while (i < 0 || i >= cards.Count || cards[i].Turned)
            {
                i = Rnd.Next(cards.Count);
            }

            return cards[i];
        }

        #region old
        public static Dictionary<CardControl, double> CalcPsOld(List<CardControlTurn> turnedCardsHistory, int turn, double p)
        {
            var dictionary = new Dictionary<CardControl, double>();

            foreach (var cardTurned in turnedCardsHistory)
            {
                if (cardTurned.Card.Turned)
                    continue;

                var diff = turn - (int)cardTurned.Turn;

                // A hyperbolic decay: with p 2 and a card seen 2 turns ago, z = 2/(2+2) = 0.5.
                var z = p / (diff + p);

                if (dictionary.ContainsKey(cardTurned.Card))
                    z += (1 - z) * dictionary[cardTurned.Card];
                dictionary[cardTurned.Card] = z;
            }

            return dictionary;
        }

        public static CardControl GetRandomCard1Old(List<CardControl> cards, List<CardControlTurn> turnedCardsHistory, int turn, Player player, out CardControl secondCard)
        {
            secondCard = null;

            if (player.Settings.Memory <= 0)
            {
                return GetRandomCard(cards);
            }

            var ps = CalcPs(turnedCardsHistory, turn, player.Settings.MemoryP(cards.Count));

            var pair =
                ps.Where(c => !c.Key.Turned)
                    .GroupBy(c => c.Key.PairCode)
                    .Where(g => g.Count() == 2)
                    .Select(g => new { Key = g.Key, AvgZ = g.Average(w => w.Value), Cards = g.Select(l => l.Key).OrderBy(a => a.LastTurned).ToArray() })
                    .OrderByDescending(x => x.AvgZ);

            foreach (var item in pair)
            {
                // A Memory of 1 or more skips the rolls and always takes the best-ranked pair.
                if (player.Settings.Memory >= 1d ||
                    IsInMemory(Utils.Get(ps, item.Cards[0])) &&
                    IsInMemory(Utils.Get(ps, item.Cards[1])))
                {
                    secondCard = item.Cards[1];
                    return item.Cards[0];
                }
            }

            return SelectUnknownCard(cards, player, ps);
        }

        public static CardControl GetRandomCard2Old(List<CardControl> cards, List<CardControlTurn> turnedCardsHistory, int turn, Player player, CardControl firstCard)
        {
            var ps = CalcPs(turnedCardsHistory, turn, player.Settings.MemoryP(cards.Count));

            var pair1 = cards.FirstOrDefault(x => x.LastTurned >= 0 && x.PairCode == firstCard.PairCode && x != firstCard && !x.Turned);

            if (pair1 != null && IsInMemory(Utils.Get(ps, pair1)))
            {
                return pair1;
            }

            return SelectUnknownCard(cards, player, ps);
        }
        #endregion old

        private static CardControl SelectUnknownCard(List<CardControl> cards, Player player, Dictionary<CardControl, double> ps)
        {
            if (player.Settings.Memory >= 1d)
            {
                // With perfect memory, it explores the card with the smallest LastTurned and
                // breaks ties at random.
                return cards.Where(c => !c.Turned).OrderBy(c => c.LastTurned).ThenBy(d => GetRnd()).FirstOrDefault();
            }

            // The noise width shrinks as memory improves: Memory 0 gives m ≈ 0.667, so the sort
            // key moves by up to ±0.333.
            var m = 2d / 3d * (1 - NormalizeMemory(player.Settings.Memory));

            foreach (var c in cards
                       .Where(c => !c.Turned)
                       .OrderBy(c => Utils.Get(ps, c) + m * (GetRnd() - 0.5)))
            {
                // Cards whose positions are less certain are accepted more often, because the
                // chance of acceptance is 1 minus the recall probability.
                if (IsInMemory(1 - Utils.Get(ps, c)))
                {
                    return c;
                }
            }

            // Reached only when every roll fails; a random unturned card is then chosen.
            return GetRandomCard(cards);
        }

        private static bool IsInMemory(double memory)
        {
            return GetRnd() <= memory;
        }

        public static bool IsEverythingTurned(List<CardControl> cards)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                // Returns true only when no card is in state Rub or Otocena, which includes an
                // empty list.
                if (cards[i].State == CardState.Rub || cards[i].State == CardState.Otocena)
                    return false;
            }
            return true;
        }
    }

}

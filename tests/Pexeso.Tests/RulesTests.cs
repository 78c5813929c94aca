/*
 * Checks the set rules without the UI: how a card file name splits into base, variant, culture and
 * type, how a set folder is counted and dealt in whole pairs, and how many columns and rows the
 * board gets for a card count and an area.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Pexeso.Tests
{
    public class RulesTests
    {
        [Fact]
        public void CardFileNameGivesBaseVariantCultureAndType()
        {
            // The test expects the base lowercased, the part after "~" as the variant, and the
            // extension matched whatever its case.
            var f = CardFileInfo.Parse("/x/Cat~2.cs.PNG");
            Assert.Equal(("cat", "2", "cs", CardFileType.Image), (f.FileNameBase, f.FileNameAddational, f.FileNameCultureCode, f.FileType));
            // A leading "~" marks a built-in resource, and the file name is taken from the end of
            // the dotted resource name, here red.xml.
            var res = CardFileInfo.Parse("~Pexeso.Images.Sets.Colors.red.xml");
            Assert.True(res.IsInternal);
            Assert.Equal(("red.xml", "red", CardFileType.Data), (res.FileNameWithExt, res.FileNameBase, res.FileType));
            Assert.Equal(CardFileType.Unknow, CardFileInfo.Parse("notes.txt").FileType);
        }

        [Fact]
        public async Task SetFolderCountsPairsAndGameDealsWholePairs()
        {
            var set = TestStorage.NewSet("rules-pairs",
                ("a.png", ""), ("a~2.png", ""), ("b.xml", "<card><text>B</text></card>"), ("c.mp3", ""),
                ("_back.png", ""), ("_pair.mp3", ""), ("_default.png", ""), ("notes.txt", ""));

            var sd = await SetUtils.LoadSetData(set, LoadSetDataReason.SetsList);
            // Three cards: a and a~2 make one card, b has only data and c only audio. The
            // underscore files and notes.txt are not cards, yet all eight files count in
            // AllFilesInSetCount.
            Assert.Equal(3, sd.TotalCardsCount);
            Assert.Equal(8, sd.AllFilesInSetCount);
            Assert.Equal("_back.png", sd.ThemeImageFileName);

            var game = await SetUtils.LoadSetData(set, LoadSetDataReason.Game, 4);
            var cards = game.GameInfo.CardsForGame;
            Assert.Equal(4, cards.Count);
            Assert.All(cards.GroupBy(c => c.PairCode), g => Assert.Equal(2, g.Count()));
            Assert.Equal("_pair", game.GameInfo.PairYes.FileInfo.FileNameBase);
        }

        [Fact]
        public void VariantsBecomeCardsOfOnePairAndOddCountsTakeWholePairs()
        {
            var files = SetUtils.PrepareFileNames(new[] { "a~1.png", "a~2.png", "a.xml", "b.png", "c.png" }.ToList());
            var grouped = SetUtils.GroupCardImages(files, "", null);
            Assert.Equal(new[] { "1", "2" }, grouped["a"].Select(c => c.ImageFile.FileInfo.FileNameAddational).OrderBy(x => x));
            Assert.All(grouped["a"], c => Assert.Equal("a.xml", c.DataFile.FileInfo.FileNameWithExt));

            // Five cards are asked for but only four are dealt, so an odd count drops to whole
            // pairs.
            var mixed = SetUtils.MixCards(grouped, 5, 2);
            Assert.Equal(4, mixed.Count);
            Assert.All(mixed.GroupBy(c => c.PairCode), g => Assert.Equal(2, g.Count()));
        }

        [Theory]
        [InlineData(12, 400, 300, 4, 3)]
        [InlineData(12, 300, 400, 3, 4)]
        [InlineData(7, 700, 100, 7, 1)]
        [InlineData(16, 500, 500, 4, 4)]
        public void BoardHasCountCellsWithLargestSquare(int count, double w, double h, int cols, int rows)
        {
            // Of the grids that hold the cards, the one with the biggest square cells wins. For
            // example, 12 cards on 400×300 give 4×3 with 100-unit squares, while 3×4 gives only
            // 75.
            var c = LayoutUtils.CalcOptimalBorderSize(count, new Size(w, h));
            Assert.Equal((cols, rows), (c.X, c.Y));
        }
    }
}

/*
 * Starts the app as the launcher does and checks that the set list shows both a set from the
 * user's storage and a built-in one.
 */
using System.Linq;
using Xunit;

namespace Pexeso.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherStartShowsUserAndBuiltInSets()
        {
            TestStorage.NewSet("start-own", ("a.png", ""), ("b.png", ""));
            // No saved list, as on a first start.
            SetData.Clear();

            var page = Ui.Start();

            var sets = Ui.Run(() => Ui.Get<SuaveControls.DynamicWrapLayout.DynamicWrapLayout>(page).Children.Select(c => (SetData)c.BindingContext).ToList());
            Assert.Contains(sets, s => s.Folder == "start-own" && s.TotalCardsCount == 2 && !s.IsInternalSet);
            // A built-in set has a "~" folder and shows a display name that differs from it.
            Assert.Contains(sets, s => s.Folder == "~Colors" && s.IsInternalSet && s.Name == "Colours");
        }
    }
}

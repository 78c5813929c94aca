using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public static class LayoutUtils
    {
        /// <summary>
        /// Chooses columns (X) and rows (Y) with X * Y = count that give the largest square cell
        /// in the area, e.g. 12 cards in 400x300 give 4x3 with a 100 cell. On a tie the layout
        /// with fewer columns wins. A count below 1 gives 0x0.
        /// </summary>
        public static Coords CalcOptimalBorderSize(int count, Size area)
        {
            var best = new Coords(0, 0);
            if (count < 1)
            {
                return best;
            }

            double bestCell = -1;
            for (int cols = 1; cols <= count; cols++)
            {
                if (count % cols != 0)
                {
                    continue;
                }

                int rows = count / cols;
                double cell = Math.Min(area.Width / cols, area.Height / rows);
                if (cell > bestCell)
                {
                    bestCell = cell;
                    best = new Coords(cols, rows);
                }
            }

            return best;
        }

        /// <summary>
        /// Returns the outermost T among the element and its parents, e.g. the page's main grid
        /// for GetRootParent&lt;Grid&gt;; null when there is none.
        /// </summary>
        public static T GetRootParent<T>(Element element) where T : Element
        {
            T root = null;
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is T t)
                {
                    root = t;
                }
            }
            return root;
        }

        /// <summary>
        /// Animates HeightRequest from the current height to the given one under the animation
        /// name "HeightTo" (so AbortAnimation("HeightTo") stops it). The result is true when the
        /// animation was cancelled, false when it finished.
        /// </summary>
        public static Task<bool> HeightTo(this VisualElement view, double height, uint length = 250, Easing easing = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            double start = view.HeightRequest >= 0 ? view.HeightRequest : view.Height;

            view.Animate("HeightTo", v => view.HeightRequest = v, start, height, 16, length, easing ?? Easing.Linear, (v, cancelled) => tcs.TrySetResult(cancelled));

            return tcs.Task;
        }
    }
}

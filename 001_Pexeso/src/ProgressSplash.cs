/*
 * Covers a layout with a translucent overlay holding a running activity indicator, and removes it
 * again on Dispose. Show attaches the overlay at once, so wrapping it in a using block bounds the
 * busy state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Pexeso
{
	public class ProgressSplash : Grid, IDisposable
	{
		private ActivityIndicator ai;
		private Layout<View> parent;

		public static ProgressSplash Show(Layout<View> parent)
		{
			return new ProgressSplash(parent);
		}

		private ProgressSplash(Layout<View> parent)
		{
			this.parent = parent;

			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;
			
			BackgroundColor = Color.FromHex("#40000000");

			ai = new ActivityIndicator
			{
				HorizontalOptions = Device.RuntimePlatform == "UWP" ? LayoutOptions.Fill : LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Opacity = 1
			};

			// In a Grid parent the overlay spans every row and column, so it covers the whole grid
			// and not only the first cell.
			if (parent is Grid grid)
			{
				if (grid.RowDefinitions.Count > 1)
				{
					Grid.SetRowSpan(this, grid.RowDefinitions.Count);
				}

				if (grid.ColumnDefinitions.Count > 1)
				{
					Grid.SetColumnSpan(this, grid.ColumnDefinitions.Count);
				}
			}

			parent.Children.Add(this);

			Children.Add(ai);

			ai.IsVisible = true;
			ai.IsRunning = true;
		}

		public void Dispose()
		{
			ai.IsRunning = false;
			ai.IsVisible = false;

			// This check keeps a repeated Dispose from removing anything twice.
			if (parent.Children.Contains(this))
			{
				parent.Children.Remove(this);
			}
		}
	}
}

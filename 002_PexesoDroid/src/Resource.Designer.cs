#pragma warning disable 1591

namespace Pexeso.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		// Filled in by Resource.Styleable.Designer.cs.
		public partial class Styleable {
			public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMode,
				ActivityChooserView, AlertDialog, AnimatedStateListDrawableCompat,
				AnimatedStateListDrawableItem, AnimatedStateListDrawableTransition, AppBarLayout,
				AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView, AppCompatSeekBar,
				AppCompatTextHelper, AppCompatTextView, AppCompatTheme, BottomAppBar, BottomNavigationView,
				BottomSheetBehavior_Layout, ButtonBarLayout, CardView, Chip, ChipGroup, CollapsingToolbarLayout,
				CollapsingToolbarLayout_Layout, ColorStateListItem, CompoundButton, CoordinatorLayout,
				CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle, FloatingActionButton,
				FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont,
				ForegroundLinearLayout, GradientColor, GradientColorItem, LinearLayoutCompat,
				LinearLayoutCompat_Layout, ListPopupWindow, MaterialButton, MaterialCardView,
				MaterialComponentsTheme, MediaRouteButton, MenuGroup, MenuItem, MenuView, NavigationView,
				PopupWindow, PopupWindowBackgroundState, RecycleListView, RecyclerView, ScrimInsetsFrameLayout,
				ScrollingViewBehavior_Layout, SearchView, Snackbar, SnackbarLayout, Spinner, StateListDrawable,
				StateListDrawableItem, SwitchCompat, TabItem, TabLayout, TextAppearance, TextInputLayout,
				ThemeEnforcement, Toolbar, View, ViewBackgroundHelper, ViewStubCompat;
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f080000
			public const int xamarin_essentials_fileprovider_file_paths = 2131230720;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591

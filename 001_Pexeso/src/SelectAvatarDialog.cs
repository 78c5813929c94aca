/*
 * The same avatar picker, shown as an overlay Dialog inside a parent layout rather than as a modal
 * page. Show awaits Initialize before ShowDialog(parent). It returns the gallery's selection on Ok
 * and null otherwise.
 */
using Pexeso.API;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public class SelectAvatarDialog : Dialog
    {
        static async public Task<CardFileInfo> Show(Layout<View> parent, string title, CardFileInfo selectedItem)
        {
            var dlg = new SelectAvatarDialog { Parent = parent, Title = title, SelectedItem = selectedItem };
            await dlg.Initialize();

            if (await dlg.ShowDialog(parent))
                return dlg.gal.SelectedImage;
            else
                return null;
        }

        protected override async Task<View> BuildContent()
        {
            MainFrame.Margin = new Thickness(20, 15);
            // The gallery is attached to MainConteiner while it loads, and detached below before
            // it is returned as content.
            gal = new GalleryControl { Parent = MainConteiner, EnableSelecting = true, AllowUnselect = false };

            // The current avatar is matched by file name, so it appears selected when the gallery
            // opens.
            if (SelectedItem != null)
                gal.SetSelectedImageByFileName(SelectedItem.FileNameWithExt);
            await gal.LoadGallery(85, "Pexeso.Images.Avatars");

            gal.Parent = null;

            return gal;
        }

        CardFileInfo SelectedItem;
        private GalleryControl gal;
    }
}

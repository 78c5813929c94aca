/*
 * A modal page for choosing an avatar from the gallery at "Pexeso.Images.Avatars". Show returns
 * the selected image on Ok and null otherwise. Any existing choice is preselected before the
 * gallery loads.
 */
using Pexeso.API;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public class ModalSelectAvatarDialog : ModalDialog
    {
        static async public Task<CardFileInfo> Show(string title, CardFileInfo selectedItem)
        {
            var page = new ModalSelectAvatarDialog { SelectedItem = selectedItem, Title = title };

            if (await page.ShowDialog())
                return page.gal.SelectedImage;
            else
                return null;
        }

        protected override async Task<View> BuildContent()
        {
            Content.Margin = new Thickness(20, 15);
            // The gallery's Parent is the page content only while it loads. It is cleared below
            // before the view is returned. AllowUnselect false keeps a selection once one is made.
            gal = new GalleryControl { Parent = Content, EnableSelecting = true, AllowUnselect = false };

            // The preselection is set by file name before loading.
            if (SelectedItem != null)
                gal.SetSelectedImageByFileName(SelectedItem.FileNameWithExt);
            await gal.LoadGallery(64, "Pexeso.Images.Avatars");

            gal.Parent = null;

            return gal;
        }

        CardFileInfo SelectedItem;
        private GalleryControl gal;
    }
}

/*
 * Shows one image file, fitted to the page with its aspect ratio kept, in a modal page. Ok is
 * blanked, so only Close appears and the result is false.
 */
using Pexeso.API;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

using static Pexeso.API.PexesoLocalAPI;

namespace Pexeso
{
    public class ModalImageDialog : ModalDialog
    {
        static public async Task<bool> Show(CardFileInfo image)
        {
            return await new ModalImageDialog { Title = image.FileNameWithExt, Ok = "", Cancel = AppResources.Msg_Btn_Close, imageFile = image }.ShowDialog();
        }

        protected override async Task<View> BuildContent()
        {
            return new Image { Aspect = Aspect.AspectFit, Source = FileUtils.GetImage(imageFile.Path) };
        }

        CardFileInfo imageFile;
    }
}

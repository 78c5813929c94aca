/*
 * A modal form that edits a DataObjectBase, either an object in memory or one read from a card XML
 * file. For an object, the edits go to a clone that is copied back only on Ok. For a file, a new
 * SetInfo or CardInfo is loaded from the XML and written back only when Save is chosen.
 * BuildContent lays the fields out with FormControl in a scroll view.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Pexeso.API.PexesoLocalAPI;

namespace Pexeso
{
    public class ModalFormDialog : ModalDialog
    {
        static public async Task<bool> Show(DataObjectBase dob, string title)
        {
            // Editing a clone means Cancel leaves the caller's object untouched.
            var dlg = new ModalFormDialog { Title = title, dob = dob.Clone() };

            var e = await dlg.ShowDialog();

            if (e)
                dob.CopyFrom(dlg.dob);

            return e;
        }

        static public async Task<bool> Show(CardFileInfo file)
        {
            var dlg = new ModalFormDialog { Title = file.FileNameWithExt, Ok = AppResources.Msg_FormDialog_Save };
            dlg.LoadXml(file);

            bool ret = await dlg.ShowDialog();

            if(ret)
                dlg.SaveXml();

            return ret;
        }

        Grid MainFrame => (Grid)Content; 

        CardFileInfo file;
        DataObjectBase dob;

        protected override async Task<View> BuildContent()
        {
            // The form takes half the page width, clamped to 200..1024. For example, an 800-wide
            // page gives 400 and a 300-wide page gives 200. The binding source is the page itself,
            // set below.
            MainFrame.SetBinding(Grid.WidthRequestProperty, 
                path: "Width", 
                mode: BindingMode.OneWay, 
                converter: new PercentFromConverter() { Percent = 0.5, Minimum = 200, Maximum = 1024 });
            MainFrame.BindingContext = this;

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The grid is the parent container, so colour dialogs open within this page.
            var form = new FormControl { ParentContainer = (Grid)Content };
            form.GenerateLayout(dob);
            form.Padding = new Thickness(20, 15);
            scroll.Content = form;

            return scroll;
        }

        void LoadXml(CardFileInfo file)
        {
            this.file = file;
            // A file named "_info" in any letter case holds set information. Any other file holds
            // card information.
            dob = Activator.CreateInstance(file.FileNameBase.ToLower() == "_info" ? typeof(SetInfo) : typeof(CardInfo)) as DataObjectBase;

            var xml = FileUtils.LoadXml(file.Path);
            // When no XML is loaded, the new object keeps its default values.
            if (xml != null)
                dob.LoadFromXml(xml);
        }

        void SaveXml()
        {
            FileUtils.SaveXml(file.Path, dob.SaveToXml(""));
        }
    }
}

/*
 * Shows a form editor in a Dialog in one of two modes. One mode edits a clone of a DataObjectBase
 * and copies it back on OK. The other loads a file's XML into a SetInfo or CardInfo and saves it
 * back on Save.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Pexeso.AppResources;

namespace Pexeso
{
	public class FormDialog : Dialog
	{
		CardFileInfo file;
		DataObjectBase dob;

		public static async Task<bool> Show(Layout<View> parent, DataObjectBase dob, string title)
		{
			// Editing a clone leaves the caller's object untouched when the dialog is cancelled.
			var dlg = new FormDialog() { Parent = parent, Title = title, dob = dob.Clone() };
			await dlg.Initialize();
			var res = await dlg.ShowDialog(parent);
			if (res)
				dob.CopyFrom(dlg.dob);
			return res;
		}

		public static async Task<bool> Show(Layout<View> parent, CardFileInfo file)
		{
			var dlg = new FormDialog() { Parent = parent, Title = file.FileNameWithExt, Ok = Msg_FormDialog_Save };
			dlg.LoadXml(file);
			await dlg.Initialize();
			var res = await dlg.ShowDialog(parent);
			if (res)
				dlg.SaveXml();

			return res;

		}

		void LoadXml(CardFileInfo file)
		{
			this.file = file;
			// A base name of "_info", in any case, selects SetInfo, and every other name selects
			// CardInfo.
			dob = Activator.CreateInstance((file.FileNameBase.ToLower() == "_info" ? typeof(SetInfo) : typeof(CardInfo))) as DataObjectBase;
			var xd = FileUtils.LoadXml(file.Path);
			// With no XML, the object keeps its default values.
			if (xd != null)
				dob.LoadFromXml(xd);
		}

		void SaveXml()
		{
			FileUtils.SaveXml(file.Path, dob.SaveToXml(""));
		}


		protected override async Task<View> BuildContent()
		{
			MainFrame.Margin = new Thickness(20, 15);
			// The width request follows the dialog's own Width (BindingContext is this) through a
			// converter set to a 0.5 percent, with a minimum of 200 and a maximum of 1024.
			MainFrame.SetBinding(VisualElement.WidthRequestProperty, "Width", BindingMode.OneWay, new PercentFromConverter() { Percent = 0.5,  Minimum = 200, Maximum = 1024});
			MainFrame.BindingContext = this;


			var sclv = new ScrollView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(-MainFrame.Padding.Left, 0, -MainFrame.Padding.Right, 0)
			};



			FormControl cntrl = new FormControl()
			{
				ParentContainer = Parent as Layout<View>
			};
			cntrl.GenerateLayout(dob);

			cntrl.Padding = new Thickness(MainFrame.Padding.Left, 0, MainFrame.Padding.Right, 0);
			sclv.Content = cntrl;
			return sclv;
		}

	}
}

/*
 * Builds an editing form for a DataObjectBase by reflection. For each property from GetPoperties
 * it picks an editor by property type, binds it to the property name and may put a caption label
 * above it. Once every editor is added, the object becomes the BindingContext. Colour editors open
 * a dialog inside ParentContainer, so that must be set before the form is used. Nested
 * DataObjectBase properties become buttons that open their own modal form.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using static Pexeso.API.PexesoLocalAPI;

namespace Pexeso
{
    public class FormControl : StackLayout
    {
        public Layout<View> ParentContainer { get; set; }

        public void GenerateLayout(DataObjectBase dob)
        {
            foreach (var prop in dob.GetPoperties())
            {
                var att = prop.GetCustomAttribute<FromPropertyAtribute>();
                string caption = "";
                // The caption key "-" suppresses the caption. A property with no attribute still
                // gets one, because a null key is not equal to "-".
                if (att?.CaptionResKey != "-")
                    caption = ResEx.GetText(dob.GetPropertyCaptionKey(prop.Name, att));

                View editor = null;

                // Strings get a multi-line Editor only when the attribute asks for it. Otherwise
                // they get a single-line Entry.
                if (prop.PropertyType == typeof(string))
                    if (att?.MultiLine == true)
                    {
                        editor = new Editor();
                        editor.SetBinding(Editor.TextProperty, prop.Name);
                    }
                    else
                    { 
                    editor = new Entry();
                    editor.SetBinding(Entry.TextProperty, prop.Name);
                    }
                else if (prop.PropertyType == typeof(Xamarin.Forms.Color))
                {
                    editor = new Amporis.Xamarin.Forms.ColorPicker.ColorPickerEntry { DialogTitle = caption, AllowPickerDialog = false}; 
                    editor.SetBinding(Amporis.Xamarin.Forms.ColorPicker.ColorPickerEntry.ColorProperty, prop.Name);

                    ((Amporis.Xamarin.Forms.ColorPicker.ColorPickerEntry)editor).PreviewButtonClicked += async (object s, Amporis.Xamarin.Forms.ColorPicker.PreviewButtonClickedEventArgs e) => {
                        // The entry's own picker is turned off (AllowPickerDialog = false), so the
                        // app's ColorDialog is shown over ParentContainer instead. Handled tells
                        // the entry that the colour was supplied here.
                        e.Color = await Controls.Dialogs.ColorDialog.Show(ParentContainer, caption, e.Color);
                        e.Handled = true;
                    };

                }
                else if (prop.PropertyType == typeof(double) || prop.PropertyType == typeof(int))
                {
                    editor = new Entry();
                    // Numbers are edited as text through NumberToStrConverter. It gets the
                    // property's current value as DefaultValue and the property's type as
                    // TargetType.
                    editor.SetBinding(Entry.TextProperty, 
                        prop.Name, 
                        converter: new NumberToStrConverter { DefaultValue = Convert.ToDouble(prop.GetValue(dob)), TargetType = prop.PropertyType }); 
                }
                else if (prop.PropertyType.GetTypeInfo().IsSubclassOf(typeof(DataObjectBase)))
                {
                    // The caption becomes the button's text, and it is cleared below so no
                    // separate label is added.
                    editor = new Button { Text = caption };
                    ((Button)editor).Clicked += async (object s, EventArgs e) => await ModalFormDialog.Show(prop.GetValue(dob) as DataObjectBase, (s as Button).Text);
                    caption = string.Empty;
                }
                
                if(editor == null)
                {
                    // Any other property type stops form generation with an exception.
                    throw new Exception($"FormControl: Unknow property type '{prop.PropertyType}' ({att?.CaptionResKey})");
                }

                editor.Margin = new Thickness(0, 2, 0, 10);
                editor.HorizontalOptions = LayoutOptions.Fill;

                if (!string.IsNullOrEmpty(caption))
                    Utils.AddLabel(this, caption);
                Children.Add(editor);
            }

            // The context is set after all editors exist, so every binding resolves against the
            // same object.
            BindingContext = dob;
        }
    }
}

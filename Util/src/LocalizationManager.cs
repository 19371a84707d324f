/*
 * Switches the current thread's UI language and copies localized strings from one shared
 * ResourceManager into Windows Forms controls and menu items. Resource must be set first, because
 * GetString, UpdateControlText and UpdateFields use it with no null check. UpdateControl walks a
 * control tree. For each control, UpdateControlText sets its Text when a string is found, and
 * UpdateFields then fills the items held in its non-public fields. Each item is looked up by a
 * prefix, an underscore and a name. Lookups follow the thread's UI culture, which SelectLanguage
 * sets.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using DevComponents.DotNetBar;


namespace Util
{
    /// <summary>
    /// Changes language at runtime
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>
        /// Null until Resource is assigned.
        /// </summary>
        private static System.Resources.ResourceManager m_ResourceManager = null;

        /// <summary>
        /// Get or set the resource manager used for 
        /// retrieving localized strings.
        /// </summary>
        public static System.Resources.ResourceManager Resource
        {
            get { return m_ResourceManager; }
            set { m_ResourceManager = value; }
        }

        /// <summary> 
        /// Initializer
        /// </summary> 
        static LocalizationManager()
        {
            // SelectedLanguage starts as the UI culture of the thread that first uses the class.
            _lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
        }

        /// <summary>
        /// True only when a manager is set and some specific culture has its own resource set and
        /// an IETF tag equal to the string, case included. A neutral tag such as "de" is not a
        /// specific culture, so it never matches.
        /// </summary>
        public static bool IsLanguageSupported(string LanguageString)
        {
            if (m_ResourceManager != null)
            {
                if (LanguageString != null)
                {
                    foreach (CultureInfo ci in System.Globalization.CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                    {
                        // tryParents false gives null unless this exact culture has resources.
                        ResourceSet rs = m_ResourceManager.GetResourceSet(ci, true, false);
                        if (rs != null)
                        {
                            // Every culture with resources that is found before a match is traced.
                            Trace.WriteLine(ci.NativeName);
                            if (ci.IetfLanguageTag == LanguageString) return true;
                        }

                    }
                }
            }

            return false;
        }

        public static bool SelectLanguage(string languageString)
        {
            // Matches the name ignoring case, so "DE-de" finds de-DE. Whether resources exist for
            // it is not checked.
            CultureInfo ci = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => string.Equals(c.Name, languageString, StringComparison.OrdinalIgnoreCase));

            if (ci != null)
            {
                // Only the calling thread changes culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                _lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
            else
            {
                // An unknown name falls back to en-US and updates SelectedLanguage before
                // returning false.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                _lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                MessageBox.Show("Language is not supported");
                return false;
            }

            return true;
        }

        static private string _lang;

        /// <summary> 
        /// Returns the currently selected culture, e.g. "de-DE"
        /// </summary> 
        public static string SelectedLanguage
        {
            get { return _lang; }
        }

        public static string GetString(string name)
        {
            return m_ResourceManager.GetString(name);
        }

        /// <summary>
        /// Matches the exact type or a derived class, but not interfaces.
        /// </summary>
        private static bool EqualsTypeOrSubclassOf<TType>(Type t)
        {
            Type baseType = typeof(TType);
            return t == baseType || t.IsSubclassOf(baseType);
        }

        /// <summary>
        /// Updates the parent first, then each child recursively.
        /// </summary>
        public static void UpdateControl(Control ctrl)
        {
            UpdateControlText(ctrl);

            foreach (Control c in ctrl.Controls)
            {
                UpdateControl(c);
            }
        }

        public static void UpdateControlText(Control ctrl)
        {
            if (ctrl == null) return;

            string name = ctrl.Name;
            // Both main views share the field prefix, but the Text key keeps the real name.
            // SimpleMainView reads "MainView_SimpleMainView", and a button named okButton reads
            // "okButton_okButton".
            if (name == "SimpleMainView" || name == "ZalnevikMainView") name = "MainView";

            string resValue = m_ResourceManager.GetString(name + "_" + ctrl.Name);
            if (!string.IsNullOrEmpty(resValue))
            {
                ctrl.Text = resValue;
            }

            UpdateFields(name, ctrl);
        }

        /// <summary>
        /// Keys take the form name_field, e.g. "MainView_saveButton". GetFields visits the
        /// non-public instance fields of the runtime type, but not private fields declared in base
        /// classes. The branches test the declared field type, and the first match wins.
        /// </summary>
        public static void UpdateFields(string name, object ctrl)
        {
            var fields = ctrl.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (var field in fields)
            {
                string resName = name + "_" + field.Name;

                string resValue = m_ResourceManager.GetString(resName);
                if (!string.IsNullOrEmpty(resValue))
                {
                    if (EqualsTypeOrSubclassOf<Control>(field.FieldType))
                    {
                        Control fieldctrl = (Control)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<ToolStripItem>(field.FieldType))
                    {
                        ToolStripItem fieldctrl = (ToolStripItem)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<MenuItem>(field.FieldType))
                    {
                        MenuItem fieldctrl = (MenuItem)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<DataGridViewTextBoxColumn>(field.FieldType))
                    {
                        // Grid text columns get the string as header text instead of Text.
                        DataGridViewTextBoxColumn fieldctrl = (DataGridViewTextBoxColumn)field.GetValue(ctrl);
                        fieldctrl.HeaderText = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<ButtonItem>(field.FieldType))
                    {
                        ButtonItem fieldctrl = (ButtonItem)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<CheckBoxItem>(field.FieldType))
                    {
                        CheckBoxItem fieldctrl = (CheckBoxItem)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else if (EqualsTypeOrSubclassOf<BaseItem>(field.FieldType))
                    {
                        BaseItem fieldctrl = (BaseItem)field.GetValue(ctrl);
                        fieldctrl.Text = resValue;
                    }
                    else
                    {
                        // Any other field gets the string only when its value is non-null and has
                        // a public Text property of type string.
                        object fieldctrl = field.GetValue(ctrl);
                        if (fieldctrl != null)
                        {
                            PropertyInfo textPropertyInfo = fieldctrl.GetType().GetProperty("Text");

                            if (textPropertyInfo != null && textPropertyInfo.PropertyType == typeof(string))
                            {
                                textPropertyInfo.SetValue(fieldctrl, resValue, null);
                            }
                        }
                    }
                }
            }
        }
    }
}

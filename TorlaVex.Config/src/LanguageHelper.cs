/*
 * Loads WPF string dictionaries from the Langs folder by culture name and merges them into the
 * application resources. The chosen culture is cached in Getlanguage. LoadLanguage is the startup
 * path and falls back to English dictionaries when no language is known or loading fails.
 * SetLanguage switches culture and dictionary at run time. GetValue loads a dictionary separately
 * to look up a single key without merging it.
 */
using CamoryUI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

namespace TorlaVex.Config
{
    public class LanguageHelper
    {
        private static string getLanguage;

        public static string Getlanguage
        {
            get
            {
                // The cache is filled from the current thread's culture only while it is blank, so
                // after SetLanguage stores a code, the thread culture is no longer read.
                if (string.IsNullOrWhiteSpace(getLanguage))
                {
                    try
                    {
                        CultureInfo c = System.Threading.Thread.CurrentThread.CurrentCulture;
                        getLanguage = c.Name;
                    }
                    catch
                    {
                        getLanguage = null;
                    }
                }

                return getLanguage;
            }

            private set => getLanguage = value;
        }


        public static void LoadLanguage()
        {
            ResourceDictionary lang = null;
            try
            {
                string language = Getlanguage;
                if (!string.IsNullOrWhiteSpace(language))
                {
                    CultureInfo c = CultureInfo.CurrentCulture;
                    // The dictionary name comes from CultureInfo.CurrentCulture, not from the
                    // cached value. A culture with no matching xaml throws and lands in the catch,
                    // which loads en.xaml instead.
                    lang = Application.LoadComponent(new Uri("/CamoryPDF;component/Langs/" + c.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    Getlanguage = c.Name;
                }
                else
                {
                    //未选择语言时，使用系统语言，系统未提供的语言，再使用默认英文
                    lang = Application.LoadComponent(new Uri("/CamoryPDF;component/Langs/en-US.xaml", UriKind.Relative)) as ResourceDictionary;
                }

            }
            catch
            {
                //未选择语言时，使用系统语言，系统未提供的语言，再使用默认英文
                lang = Application.LoadComponent(new Uri("/CamoryPDF;component/Langs/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }

            if (null != lang)
            {
                // The dictionary is appended to MergedDictionaries, where the last-added
                // dictionary wins when keys are duplicated.
                Application.Current.Resources.MergedDictionaries.Add(lang);
            }
        }


        public static void SetLanguage(string code)
        {
            // An unknown code makes new CultureInfo throw before anything changes; every exception
            // is written to the console and then rethrown to the caller.
            try
            {
                // The UI culture of the dispatcher thread changes, and the cached Getlanguage value
                // follows it, so GetValue reads the new language.
                Application.Current.Dispatcher.Thread.CurrentUICulture = new CultureInfo(code);
                Getlanguage = code;

                // Only a merged zh-CN dictionary is removed. Any other earlier language dictionary
                // stays, and the newly added one overrides it for shared keys because it is merged
                // last.
                var existLang = Application.Current.Resources.MergedDictionaries.FirstOrDefault(t => null != t.Source && t.Source == new Uri(@"pack://application:,,,/CamoryPDF;component/Langs/zh-CN.xaml"));

                if (null != existLang)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(existLang);
                }

                ResourceDictionary lang = new ResourceDictionary { Source = new Uri("pack://application:,,,/CamoryPDF;component/Langs/" + code + ".xaml", UriKind.RelativeOrAbsolute) };

                if (lang.Source == null)
                {
                    lang.Source = new Uri("pack://application:,,,/CamoryPDF;component/Langs/en-US.xaml", UriKind.RelativeOrAbsolute);
                }

                Application.Current.Resources.MergedDictionaries.Add(lang);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
                throw;
            }

        }

        public static string GetValue(string key)
        {
            string retVal = string.Empty;
            string language = Getlanguage;
            ResourceDictionary lang = null;
            try
            {
                // With no language set, the UI culture is forced to en-us, but the dictionary name
                // is read from CurrentCulture and then cached as the language.
                if (string.IsNullOrWhiteSpace(language))
                {
                    //未选择语言时，使用系统语言，系统未提供的语言，再使用默认英文
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us");
                    CultureInfo c = CultureInfo.CurrentCulture;
                    lang = Application.LoadComponent(new Uri("/Langs/" + c.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    Getlanguage = c.Name;

                }
                else
                {
                    lang = Application.LoadComponent(new Uri("/Langs/" + language + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }
                // Scans the keys one by one and compares each key's text. A missing key leaves the
                // empty string, and a failed load or a non-dictionary result ends in the catch,
                // which also returns an empty string.
                foreach (var tem in lang.Keys)
                {
                    if (tem.ToString() == key)
                    {
                        retVal = lang[key].ToString();
                        break;
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        public static string GetLanguage(string lang)
        {
            try
            {
                // Keeps the part before the first hyphen: zh-CN gives zh, en gives en, and an
                // empty string gives an empty string; null throws and yields en.
                return lang.Split('-')[0];
            }
            catch
            {
                return "en";
            }
        }
    }
}

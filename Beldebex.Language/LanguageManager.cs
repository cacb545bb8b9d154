/*
 * Switches a WPF application's display language by swapping one language ResourceDictionary inside
 * the application resources' merged dictionaries. A static list holds one Language per LanguageId,
 * each pointing at its own XAML dictionary. The manager picks up a language dictionary already
 * merged at startup, and then every change replaces the old dictionary with the new one. After a
 * change it refreshes each language's display name, sets the thread cultures and raises
 * PropertyChanged and Changed. Static helpers look up strings through the most recently
 * constructed manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using System.Globalization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace Beldebex.Language
{
    public enum LanguageId
    {
        Chinese,
        English,
        Russian,
        Spanish
    }

    /// <summary>
    /// One selectable language and the dictionary that holds its strings.
    /// </summary>
    public class Language
    {
        public LanguageId Id { get; private set; }
        public string Code { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// The name in the current language, then the own name in parentheses (set by the manager).
        /// </summary>
        public string Name2 { get; set; }
        public ResourceDictionary Resource { get; private set; }

        public Language(LanguageId id, string code, string name)
        {
            Id = id;
            Code = code;
            Name = name;

            // The dictionary is loaded from the code, so code "ru" maps to
            // ".../Beldebex.Language;component/ru.xaml".
            Resource = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Beldebex.Language;component/" +
                    code + ".xaml", UriKind.RelativeOrAbsolute)
            };
        }

        public Language(LanguageId id, string code, string name, ResourceDictionary resourceDictionary)
        {
            Id = id;
            Code = code;
            Name = name;

            Resource = resourceDictionary;
        }
    }

    /// <summary>
    /// Event data for Changed. Newer and Older are the same object when a change is forced with
    /// isSendEventIfSame on an unchanged language.
    /// </summary>
    public class LanguageChangedEventHandler : EventArgs
    {
        public Language Newer { get; private set; }
        public Language Older { get; private set; }

        public LanguageChangedEventHandler(Language newer, Language older)
        {
            Newer = newer;
            Older = older;
        }
    }

    /// <summary>
    /// Language Manager.
    /// </summary>
    public class LanguageManager : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current Language Manager (Default).
        /// </summary>
        public static LanguageManager Default { get; private set; }

        /// <summary>
        /// Set only in the constructor and in ChangeLanguage, which ignores null.
        /// </summary>
        private Language _Current;

        /// <summary>
        /// Gets or sets the current Language.
        /// </summary>
        public Language Current
        {
            get { return _Current; }
            // Routing through ChangeLanguage means assigning null or the current language does
            // nothing.
            set { ChangeLanguage(value); }
        }

        /// <summary>
        /// Gets or sets the current Language's identification.
        /// </summary>
        public LanguageId CurrentId
        {
            // Reads Id from Current, so it depends on Current not being null.
            get { return Current.Id; }
            set { ChangeLanguage(value); }
        }

        /// <summary>
        /// Gets all available languages.
        /// </summary>
        public static BindingList<Language> Languages { get; } = new BindingList<Language>()
        {
            new Language(LanguageId.Chinese, "zh-CHS", "中文"),
            new Language(LanguageId.English, "en-US", "English"),
            new Language(LanguageId.Russian, "ru", "Русский"),
            new Language(LanguageId.Spanish, "es", "Español"),
        };

        /// <summary>
        /// Occurs when a Language is changed.
        /// </summary>
        public event EventHandler<LanguageChangedEventHandler> Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the Application resources.
        /// </summary>
        public ResourceDictionary AppResources { get; private set; }

        public ObservableCollection<string> LanguageNames { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageManager" /> class.
        /// </summary>
        /// <param name="appResources">The Application resources.</param>
        public LanguageManager(ResourceDictionary appResources)
        {
            // Set before UpdateLanugaegNames runs, because that method reads Current.Resource.
            // Chinese comes first in Languages, so it is the starting language.
            _Current = Languages[0];
            AppResources = appResources;
            // Each new manager replaces the static Default that the helpers below use.
            Default = this;

            // A merged dictionary counts as the language dictionary if it contains the key
            // "Language".
            var oldResrouce = AppResources.MergedDictionaries.Where(r => r.Contains("Language")).FirstOrDefault();
            UpdateLanugaegNames();
            if (oldResrouce == null)
            {
                AppResources.MergedDictionaries.Insert(0, Current.Resource);
            }
            else
            {
                AppResources.MergedDictionaries.Remove(oldResrouce);

                // Takes the last path segment, then the part before its first dot. For example,
                // ".../component/ru.xaml" becomes "ru.xaml" and then "ru".
                var code = oldResrouce.Source.OriginalString.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault()?.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                if (code != null)
                {
                    foreach (var lang in Languages)
                    {
                        if (lang.Code == code)
                        {
                            // Passing true applies the culture and raises the events even when the
                            // code matches the starting language.
                            ChangeLanguage(lang, true);
                            break;
                        }
                    }
                }

                // A same-language call, or a code that matches no language, inserts nothing, so
                // the current dictionary is merged here instead.
                if (AppResources.MergedDictionaries.Where(r => r.Contains("Language")).FirstOrDefault() == null)
                {
                    AppResources.MergedDictionaries.Insert(0, Current.Resource);
                }
            }
        }

        /// <summary>
        /// Builds each Name2 by looking up the key equal to the enum name, such as "Russian", in
        /// the current dictionary and in that language's own dictionary. ResetBindings then tells
        /// list-bound controls to refresh.
        /// </summary>
        private void UpdateLanugaegNames()
        {
            for (int i = 0; i < Languages.Count; i++)
            {
                var lang = Languages[i];
                var id = lang.Id.ToString();
                lang.Name2 = $"{Current.Resource[id]} ({lang.Resource[id]})";
            }
            Languages.ResetBindings();
        }

        /// <summary>
        /// Changes the language.
        /// </summary>
        /// <param name="newer">The new language.</param>
        /// <param name="isSendEventIfSame">
        /// <c>true</c> if it should also send event when the language is unchanged,
        /// <c>false</c> otherwise.
        /// </param>
        private void ChangeLanguage(Language newer, bool isSendEventIfSame = false)
        {
            if (newer == null)
            {
                return;
            }

            var older = _Current;
            if (newer == older)
            {
                if (!isSendEventIfSame)
                {
                    return;
                }
            }
            else
            {
                // The new dictionary is inserted before the old one is removed, so some language
                // dictionary stays merged at every step.
                AppResources.MergedDictionaries.Insert(0, newer.Resource);
                AppResources.MergedDictionaries.Remove(older?.Resource);
                _Current = newer;

                // Runs after _Current is updated, so the names are rebuilt in the new language.
                UpdateLanugaegNames();
            }

            // The culture name comes from Language.Code, and both the UI culture and the
            // formatting culture of the calling thread follow it.
            var culture = new CultureInfo(newer.Code);
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Current)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentId)));

            // Reports the older language that was captured before _Current was replaced.
            Changed?.Invoke(this, new LanguageChangedEventHandler(Current, older));
        }

        public void ChangeLanguage(string name, bool isSendEventIfSame = false)
        {
            // Matches on the native Name, such as "Español". If no language matches, null is
            // passed on and the call does nothing.
            ChangeLanguage(Languages.Where(l => l.Name == name).FirstOrDefault(), isSendEventIfSame);
        }

        public void ChangeLanguage(LanguageId id, bool isSendEventIfSame = false)
        {
            ChangeLanguage(Languages.Where(l => l.Id == id).FirstOrDefault(), isSendEventIfSame);
        }

        /// <summary>
        /// While Current is set, only its dictionary is searched. A missing key or a non-string
        /// value gives null. The scan of the merged dictionaries runs only when Current is null.
        /// </summary>
        public string GetStringValue(object key)
        {
            if (key == null)
            {
                return null;
            }

            if (Current != null)
            {
                return Current.Resource[key] as string;
            }

            foreach (var resource in AppResources.MergedDictionaries)
            {
                if (resource.Contains(key))
                {
                    return resource[key] as string;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null if no manager has been constructed yet.
        /// </summary>
        public static string GetStringValueForDefault(object key) => Default?.GetStringValue(key);

        /// <summary>
        /// Uses the most recently constructed manager; returns null until one exists.
        /// </summary>
        public static string GetStringValueForCurrent(object key) => Default?.GetStringValue(key);
    }
}

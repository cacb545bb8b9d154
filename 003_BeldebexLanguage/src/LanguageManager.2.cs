using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Beldebex.Language
{
    public enum LanguageId
    {
        Chinese,
        English
    }

    public class Language
    {
        public LanguageId Id { get; private set; }
        public string Code { get; private set; }
        public string Name { get; private set; }
        public ResourceDictionary Resource { get; private set; }

        public Language(LanguageId id, string code, string name)
        {
            Id = id;
            Code = code;
            Name = name;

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

    public class LanguageManager : INotifyPropertyChanged
    {
        public static LanguageManager Default { get; private set; }

        public static List<Language> Languages { get; } = new List<Language>
        {
            new Language(LanguageId.Chinese, "zh-CHS", "中文")
        };

        private Language _Current;
        public Language Current
        {
            get => _Current;
            set
            {
                if (_Current != value)
                {
                    var temp = _Current;
                    _Current = value;
                    ChangeLanguage(value, temp);
                }
            }
        }

        public event EventHandler<LanguageChangedEventHandler> Changed;
        public event PropertyChangedEventHandler PropertyChanged;

        public ResourceDictionary AppResources { get; private set; }

        public LanguageManager(ResourceDictionary appResources)
        {
            AppResources = appResources;
            Default = this;
            var languageDictionary = appResources.MergedDictionaries.Where(r => r.Contains("Language")).FirstOrDefault();
            if (languageDictionary == null)
            {
                // Goes through the setter, so the first language is merged and the culture is set.
                // With an empty list it stays null and nothing runs.
                Current = Languages.FirstOrDefault();
            }
            else
            {
                // The dictionary that holds the key "Language" is registered as English at index
                // 1, after the built-in Chinese entry.
                Languages.Insert(1, new Language(LanguageId.English, "en-US", "English", languageDictionary));
                // Assigned to the field, not the property, so no culture change, dictionary merge
                // or events happen; the found dictionary is already merged.
                _Current = Languages[1];
            }
        }

        private void ChangeLanguage(Language newer, Language older)
        {
            // An unknown name or id resolves to null and leaves everything unchanged.
            if (newer == null) return;
            // An unknown code makes CultureInfo throw before any state changes.
            var culture = new CultureInfo(newer.Code);
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;

            // The public overloads reach this method without the setter, so the field is updated
            // here.
            _Current = newer;

            // The new dictionary is merged before the old one is removed, so its keys are never
            // missing from the application resources during the switch.
            AppResources.MergedDictionaries.Insert(0, newer.Resource);
            AppResources.MergedDictionaries.Remove(older?.Resource);

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Current)));

            Changed?.Invoke(this, new LanguageChangedEventHandler(Current, older));
        }

        public void ChangeLanguage(string name)
        {
            ChangeLanguage(Languages.Where(l => l.Name == name).FirstOrDefault(), Current);
        }

        public void ChangeLanguage(LanguageId id)
        {
            ChangeLanguage(Languages.Where(l => l.Id == id).FirstOrDefault(), Current);
        }

        public string GetStringValue(object key)
        {
            if (key == null) return null;

            if (Current != null)
            {
                return Current.Resource[key] as string;
            }
            else
            {
                // With no current language, the first merged dictionary that contains the key
                // wins.
                foreach (var resource in AppResources.MergedDictionaries)
                {
                    if (resource.Contains(key))
                    {
                        return resource[key] as string;
                    }
                }
                return null;
            }
        }

        public static string GetStringValueForCurrent(object key)
        {
            // Uses the most recently constructed manager; it is null until one exists.
            return Default.GetStringValue(key);
        }
    }
}

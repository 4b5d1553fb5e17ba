/*
 * Returns a short on-screen message for a game event in the device language. Russian gets one of
 * three variants per event from a lazily built table, picked by chapter and chance. German, French
 * and Italian have fixed texts for three events. Every other language falls back to English, where
 * falling and key pickup have no text. The language comes from the Android default locale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quest1.GUI
{
    public static class MessageDictionary
    {
        /// <summary>
        /// Holds three variants per message type, indexed 0 to 2, and is filled by Initialize on
        /// the first GetMessage.
        /// </summary>
        private static Dictionary<MessageType, List<string>> messages;

        public static string GetMessage(MessageType type)
        {
            if (messages == null)
            {
                Initialize();
            }
            SystemLanguage language = GetApplicationSystemLanguage();
            // Russian is the only language that uses the variant table.
            if (language == SystemLanguage.Russian)
            {
                string curChapterId = ResourceManagerBehaviour.chapterManager.GetCurrentChapterID();
                float rnd = UnityEngine.Random.value;
                // Chapter "1" uses variant 0 and chapters "2" and "3" use variant 1. Any other
                // chapter uses variant 2 when Random.value exceeds 0.8, about one time in five,
                // and variant 1 otherwise.
                return curChapterId == "1"
                    ? messages[type][0]
                    : (curChapterId == "2" || curChapterId == "3") ? messages[type][1] : (rnd > 0.8 ? messages[type][2] : messages[type][1]);
            }
            if (language == SystemLanguage.German)
            {
                switch (type)
                {
                    case MessageType.ClosedDoorNeedKey:
                        return "Sie benötigen Schlüssel";
                    case MessageType.TeleportSuccess:
                        return "Erfolg!";
                    case MessageType.GetJumpEnergy:
                        return "Gebühren zu springen";
                    // Events without a German text return an empty string, and the French and
                    // Italian branches below do the same.
                    default:
                        return String.Empty;
                }
            }
            if (language == SystemLanguage.French)
            {
                switch (type)
                {
                    case MessageType.ClosedDoorNeedKey:
                        return "Clé besoin";
                    case MessageType.TeleportSuccess:
                        return "Le succès!";
                    case MessageType.GetJumpEnergy:
                        return "Charges de sauter";
                    default:
                        return String.Empty;
                }
            }
            if (language == SystemLanguage.Italian)
            {
                switch (type)
                {
                    case MessageType.ClosedDoorNeedKey:
                        return "Hai bisogno di chiave";
                    case MessageType.TeleportSuccess:
                        return "Successo!";
                    case MessageType.GetJumpEnergy:
                        return "Oneri per saltare";
                    default:
                        return String.Empty;
                }
            }

            // Covers English and every language not matched above.
            switch (type)
            {
                case MessageType.CharacterFallDown:
                    return String.Empty;
                case MessageType.GetKey:
                    return String.Empty;
                case MessageType.ClosedDoorNeedKey:
                    return "Need key";
                case MessageType.TeleportSuccess:
                    return "Success!";
                case MessageType.GetJumpEnergy:
                    return "Charges to jump";
                default:
                    return String.Empty;
            }
        }

        private static void Initialize()
        {
            // Each list is in variant order. For GetJumpEnergy variant 1 is empty, so chapters 2
            // and 3 and most picks in later chapters show nothing for it.
            messages = new Dictionary<MessageType, List<string>>();

            List<string> list1 = new List<string>();
            list1.Add("Ааааааааа...!!!");
            list1.Add("Падаююююю...!!!");
            list1.Add("Ну вот, уронил меня :(");
            messages.Add(MessageType.CharacterFallDown, list1);

            List<string> list2 = new List<string>();
            list2.Add("Ключик!");
            list2.Add("Теперь ищем дверь");
            list2.Add("Лучше бы ключи от Audi нашел!");
            messages.Add(MessageType.GetKey, list2);

            List<string> list3 = new List<string>();
            list3.Add("Нужен ключ");
            list3.Add("Без ключа не открыть");
            list3.Add("Была бы лопата, сделал бы подкоп...");
            messages.Add(MessageType.ClosedDoorNeedKey, list3);

            List<string> list4 = new List<string>();
            list4.Add("Победа!!!");
            list4.Add("Ура, уровень пройден!");
            list4.Add("Полетели, начальник!");
            messages.Add(MessageType.TeleportSuccess, list4);

            List<string> list5 = new List<string>();
            list5.Add("Зарядились для прыжка");
            list5.Add(String.Empty);
            list5.Add("Пятки горят.. давай прыгать скорее!");
            messages.Add(MessageType.GetJumpEnergy, list5);
        }

        /// <summary>
        /// Asks the Android default locale for its language name written in English, such as
        /// German, and parses that name as a SystemLanguage member.
        /// </summary>
        public static SystemLanguage GetApplicationSystemLanguage()
        {
            AndroidJavaClass locale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject defaultLocale = locale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject usLocale = locale.GetStatic<AndroidJavaObject>("US");
            string systemLanguage = defaultLocale.Call<string>("getDisplayLanguage", usLocale);
            // Releases the Java references once the name has been read.
            usLocale.Dispose();
            defaultLocale.Dispose();
            locale.Dispose();
            SystemLanguage result;
            try
            {
                result = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), systemLanguage);
            }
            catch
            {
                // A name with no matching member maps to Unknown, which falls through to the
                // English texts.
                result = SystemLanguage.Unknown;
            }
            return result;
        }
    }
}

/*
 * Maps enum values to display strings. It supports indexer lookup, lookup from a string back to an
 * enum of type T, whole dictionaries per enum type and typed entries. It also translates a value,
 * optionally from a supplied dictionary.
 */
using Veldatix.Base.App.Service.Localization;
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IEnumDictionary
    {
        string this[Enum index] { get; }
        Enum GetEnum<T>(string value);
        Dictionary<Enum, string> GetDictionary(Type enumType);
        Dictionary<TEnum, string> GetDictionary<TEnum>() where TEnum : Enum;
        EnumDictionaryEntry<T> GetEntry<T>() where T : Enum;
        string GetTranslation<TEnum>(TEnum e) where TEnum : Enum;
        string GetTranslation<TEnum>(Dictionary<TEnum, string> dictionary, TEnum e) where TEnum : Enum;
    }
}

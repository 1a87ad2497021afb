/*
 * Maps the four currency type strings to an icon sprite name and to a short emoticon token, and
 * formats an amount by putting that token before a localized number.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HP
{
    public class Currency
    {
        public const string Hard = "HardCurrency";
        public const string Soft = "SoftCurrency";
        public const string Experience = "Experience";
        public const string PlayEnergy = "PlayEnergy";

        /// <summary>
        /// Both caps are copied from ClientHandlerInfo.Data once, when the class is first
        /// initialized, so later changes to that data are not seen here.
        /// </summary>
        public static int PlayEnergySoftCap = ClientHandlerInfo.Data.EnergySoftCap;
        public static int PlayEnergyHardCap = ClientHandlerInfo.Data.EnergyHardCap;

        static Dictionary<string, int> softDrawAmounts;
        static Dictionary<string, int> hardDrawAmounts;

        /// <summary>
        /// An unknown type logs an error and returns an empty name. GetCurrencyEmoticon instead
        /// returns "?" without logging.
        /// </summary>
        public static string GetSpriteName(string currency)
        {
            switch (currency)
            {
                case Hard:
                    return "Icon_HardCurrency";
                case Soft:
                    return "Icon_SoftCurrency";
                case Experience:
                    return "Icon_Experience";
                case PlayEnergy:
                    return "Icon_Playenergy_Buy";
                default:
                    Debug.LogError("[GetSpriteName] Currency Type not found!");
                    return string.Empty;
            }
        }

        public static string GetCurrencyEmoticon(string currency)
        {
            switch (currency)
            {
                case Hard:
                    return ":hc:";
                case Soft:
                    return ":sc:";
                case PlayEnergy:
                    return ":pe:";
                case Experience:
                    return ":xp:";
                default:
                    return "?";
            }
        }

        /// <summary>
        /// For example, Format(Soft, amount) returns ":sc:" followed by LocText's formatting of
        /// amount. An unknown type gives "?" as the prefix.
        /// </summary>
        public static string Format(string servertype, int amount)
        {
            string strAmount = LocText.Instance.GetFormattedNumber(amount);
            return GetCurrencyEmoticon(servertype) + strAmount;
        }
    }
}

/*
 * Loads client balancing settings from the synced "balancing" directory on first access and caches
 * them until Clear. The energy caps read live currency data when ClientHandler is recommended for
 * use, and otherwise fall back to fixed values.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ClientHandlerInfo
{
        public class ClientData {
                public int MaxLevel = 1;
                public string LegalWebsite = "http://www.sueddeutsche.de";

                public int EnergySoftCap {
                        get {
                                // Example: before the client is usable this returns 5;
                                // EnergyHardCap returns 10 in the same case.
                                return ClientHandler.RecommendedToUse ? ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.MaxRecharge : 5;
                        }
                }

                public int EnergyHardCap {
                        get {
                                return ClientHandler.RecommendedToUse ? ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.MaxEnergy : 10;
                        }
                }
        }

        public const string ClientDataDirectory = "balancing";

        static ClientData m_data = null;

        public static ClientData Data
        {
                get
                {
                        if (m_data == null)
                        {
                                m_data = ReadData();
                        }

                        return m_data;
                }
        }

        /// <summary>
        /// The next Data access reads the file again.
        /// </summary>
        public static void Clear()
        {
                m_data = null;
        }

        /// <summary>
        /// A missing or empty file yields default settings. Otherwise Json.NET deserializes it, and
        /// any property ClientData lacks raises an error because of MissingMemberHandling.Error.
        /// </summary>
        static ClientData ReadData()
        {
                string text = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory).GetFile("ClientData");
                if (text == null || text.Length == 0)
                {
                        return new ClientData();
                }
                else
                {
                        return JsonConvert.DeserializeObject<ClientData>(text, new JsonSerializerSettings()
                        { MissingMemberHandling = MissingMemberHandling.Error });
                }
        }
}

/*
 * ScriptableObject holding display data for sidekicks, loaded lazily from a Resources asset named
 * Sidekicks and cached in a static field. Each entry maps its SidekickType to a server type by
 * appending _00 to the enum name, and reads its base attack from the server sidekick list.
 */
using UnityEngine;
using System.Linq;

public class UISidekickData : ScriptableObject
{
	[System.Serializable]
	public class Sidekick
	{
		public SidekickType Type;
		public string Name;
		public string Background;
		public string Sprite;
		public SidekickClientHandler.RarityData Rarity;

		public int Attack
		{
			get
			{
				SidekickClientHandler.Sidekick serverData = SidekickClientHandler.Instance.List.SingleOrDefault(sk => sk.Type == GetServerType());
				// Returns 0 when no server sidekick matches; more than one match makes
				// SingleOrDefault throw.
				return serverData != null ? serverData.BaseAttackValue : 0;
			}
		}

		public Sidekicks.Type GetServerType()
		{
			// For example, SK_dog becomes SK_dog_00; Enum.Parse throws if the server enum has no
			// such name.
			return (Sidekicks.Type)System.Enum.Parse(typeof(Sidekicks.Type), Type.ToString() + "_00");
		}
	}

	public enum SidekickType
	{
		SK_ape,
		SK_bird1,
		SK_bird2,
		SK_cat,
		SK_cat2,
		SK_chameleon,
		SK_dog,
		SK_dog2,
		SK_goat,
		SK_pitbull,
		SK_robot,
		SK_tucan
	}

	public Sidekick[] Sidekicks;

	static UISidekickData m_instance;
	public static UISidekickData Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = Resources.Load<UISidekickData>("Sidekicks");
			}

			return m_instance;
		}
	}
}

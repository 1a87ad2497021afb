/*
 * Client view of a four-slot item shop built from a ResItemShopInfo response. Create first fills
 * every slot with an empty placeholder, then replaces each slot listed in the response at the
 * index of its SlotId, so unlisted slots stay empty. A filled SlotData copies its trade's price
 * and currency and reads item type and quality from the trade's item string; an empty one has no
 * trade.
 */
using System;

public class ShopClientData
{
	public class SlotData
	{
		private ResItemShopInfo.Slot m_slot;

		public int Index { get; private set; }
		public Items.Type ItemType { get; private set; }
		public Items.Quality ItemQuality { get; private set; }
		public int Price { get; private set; }
		public string Currency { get; private set; }
		public bool Active { get; set; }
		public int UnlockLevel { get; private set; }

		/// <summary>
		/// Empty slots have no trade, so they show an empty banner.
		/// </summary>
		public string Banner
		{
			get
			{
				if ( ItemTrade != null )
				{
					return ItemTrade.Banner;
				}

				return string.Empty;
			}
		}

		public ResponseTrade ItemTrade
		{
			get
			{
				return m_slot == null ? null : m_slot.Trade;
			}
		}

		/// <summary>
		/// Empty slots keep UnlockLevel 0 and ItemTrade null, so code that reads ItemTrade.Price
		/// needs a filled slot.
		/// </summary>
		public static SlotData CreateEmpty( int index )
		{
			return new SlotData
			{
				Index = index,
				ItemType = Items.Type.Empty,
				ItemQuality = Items.Quality.Common,
				Price = 0,
				Currency = "SoftCurrency",
				Active = false
			};
		}

		public static SlotData Create( ResItemShopInfo.Slot slot )
		{
			SlotData itemSlot = new SlotData( );
			itemSlot.m_slot = slot;
			itemSlot.Index = slot.SlotId;
			// The item string is split on '_': for "A_B", "A" gives the type and "B" the quality,
			// so it needs at least two parts.
			string[] itemProperties = slot.Trade.Item.Split( '_' );
			itemSlot.ItemType = Items.GetItemType( itemProperties[0] );
			itemSlot.ItemQuality = Items.GetItemQuality( itemProperties[1] );
			itemSlot.Currency = slot.Trade.Currency;
			itemSlot.Price = slot.Trade.Price;
			// The response stores the flag as a number; any nonzero value means active.
			itemSlot.Active = slot.Active != 0;
			itemSlot.UnlockLevel = slot.UnlockLevel;
			return itemSlot;
		}
	}

	private readonly SlotData[] m_slotData;
	private readonly ResItemShopInfo m_shopInfo;
	private readonly int m_iNumberOfSlots = 4;

	private ShopClientData( ResItemShopInfo shopInfo )
	{
		m_slotData = new SlotData[m_iNumberOfSlots];
		m_shopInfo = shopInfo;
	}

	public int SecondsToNextEnergy
	{
		get { return ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.GetTimeLeft(); }
	}

	public int NumberOfSlots
	{
		get { return m_iNumberOfSlots; }
	}

	public ResItemShopInfo Info
	{
		get { return m_shopInfo; }
	}

	public static ShopClientData Create( ResItemShopInfo info )
	{
		ShopClientData shopData = new ShopClientData( info );
		// A null response returns before clearShop, so every slot in the array stays null.
		if ( info == null )
		{
			return shopData;
		}

		shopData.clearShop();

		if ( info != null )
		{
			foreach ( ResItemShopInfo.Slot slot in info.Slots )
			{
				// SlotId must lie in 0 to 3; with duplicate ids the later slot wins.
				shopData.m_slotData[slot.SlotId] = SlotData.Create( slot );
			}
		}

		return shopData;
	}

	private void clearShop()
	{
		for ( int i = 0; i < m_slotData.Length; i++ )
		{
			m_slotData[i] = SlotData.CreateEmpty( i );
		}
	}

	public SlotData GetSlot( int index )
	{
		return m_slotData[index];
	}

	/// <summary>
	/// Only clears the local flags; no currency is returned here.
	/// </summary>
	public void DeactivateSlots()
	{
		foreach ( SlotData data in m_slotData )
		{
			data.Active = false;
		}
	}
}

/*
 * Saves two queued requests whose request data have different concrete types, resets all statics,
 * then reads the store again from a new LocalDataObject.
 */
using System;
using System.IO;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

public class LocalDataObjectTests
{
	class QueuedRequest : DataObject
	{
		public string action;
		/// <summary>
		/// Declared as the base type, so after the reload the casts pass only if the store kept
		/// each concrete type.
		/// </summary>
		public PMFNetRequestData requestData;
	}

	[Fact]
	public void ValuesComeBackWithTheirConcreteTypesAfterAReload()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "pmf-test-" + Guid.NewGuid().ToString("N"));
		var store = new LocalDataObject("offline_data");
		store.AddListValue("requests", new QueuedRequest { action = "trade", requestData = new PMFRequestTextData { Text = "FillPlayEnergy" } });
		store.AddListValue("requests", new QueuedRequest { action = "buySidekick", requestData = new BuySidekickRequestData("owl", true) });
		store.Save();
		// Resetting the statics makes the new LocalDataObject read what Save wrote rather than
		// memory.
		Fresh.Start();

		DataObjectList reloaded = new LocalDataObject("offline_data").GetListValue("requests");
		Assert.Equal(2, reloaded.elements.Count);
		Assert.Equal("FillPlayEnergy", ((PMFRequestTextData)((QueuedRequest)reloaded.elements[0]).requestData).Text);
		var sidekick = (BuySidekickRequestData)((QueuedRequest)reloaded.elements[1]).requestData;
		Assert.Equal("owl", sidekick.boughtSidekick);
		Assert.True(sidekick.isFree);
		// A store that was never written returns null for its key.
		Assert.Null(new LocalDataObject("GameData").GetValue("GameData"));
	}
}

/*
 * Routes analytics to two services registered with TrackingManager, each built from tokens read
 * through ServicesIO. Assigning Client hooks that client's event, virtual-purchase and
 * in-app-purchase events to this object. Tracked events have their property values flattened to
 * strings, are logged with rich-text colour tags and are then forwarded. Purchases and profile
 * updates are passed straight through.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;
using Priberen.MobileFramework.Store;
using Newtonsoft.Json;

public class HPTrackingInterface : TrackingInterface
{

    public HPTrackingInterface()
    {
        ServicesIO servicesIO = new ServicesIO();
        TrackingManager.Register(new AdjustService(servicesIO.Data.Adjust.Token, servicesIO));
        TrackingManager.Register(new MixPanelService(servicesIO.Data.MixPanel.Token));
    }

    public TrackingClient Client
    {
        set
        {
            // There is only a setter, and each assignment adds another set of handlers to the
            // given client.
            value.OnTrackedEvent += onTrackedEvent;
            value.OnVirtualPurchaseEvent += VirtualPurchaseTracking;
            value.OnInAppPurchaseEvent += InApPurchaseTracking;
        }
    }

    void onTrackedEvent(string evt, TrackingClient.Properties prop)
    {
        Dictionary<string, string> d=new Dictionary<string, string>();
        foreach (string key in prop.General.Keys)
        {
            // General properties go in before special ones; a key present in both makes
            // Dictionary.Add throw.
            AddProperty(d, key, prop.General[key]);
        }
        foreach (string key in prop.Special.Keys)
        {
            AddProperty(d, key, prop.Special[key]);
        }       
        TrackingEvent(evt,d);
    }

    void AddProperty(Dictionary<string, string> dic, string key, object value)
    {
        string output = string.Empty;
        if (value is string[])
        {
            // String arrays are written as "[a, b]"; other values use ToString.
            output = "[" + string.Join(", ", value as string[]) + "]";
        }
        else
        {
            output = value.ToString();
        }
        dic.Add(key, output);
    }

    public override void TrackingEvent(String eventStr, Dictionary<string, string> properties)
    {
        string s = "<color=#8080ffff>New Tracking Event: </color>" + eventStr + "\n";
        foreach (string key in properties.Keys)
        {
            // Each property is followed by ", ", including the last one.
            s += "<color=white>" + key + ":</color> " + properties[key] + ", ";
        }
        Galvomex.Debug.Log(s);
		
		TrackingManager.TrackEvent(eventStr, properties);
    }

    public override void UpdateProfile(string userID, Dictionary<string, string> properties, UpdateType updateType)
    {
        // Only the properties are forwarded; userID and updateType are not used here.
        TrackingManager.TrackProfileProperty(properties);
    }

    public override void InApPurchaseTracking(PMFInAppPurchases.SKUInfo info, int quantity, String receipt, String receiptSignature, String transactionIdentifier)
    {
        TrackingManager.TrackInApPurchase(info, quantity, receipt, receiptSignature, transactionIdentifier);
    }

    public override void VirtualPurchaseTracking(String item, String currency, int cost, int quantity)
    {
        TrackingManager.TrackVirtualPurchase(item, currency, cost, quantity);
    }

}

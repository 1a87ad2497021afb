/*
 * Shop catalogue entry: draw weight, unlock level and an optional prerequisite sidekick id.
 */
using System;
using Newtonsoft.Json;
using Priberen.MobileFramework;
using UnityEngine;

[Serializable]
public class ShopSidekick : PMFNetResponseData
{
    public string SidekickId;
    public int Chance;
    public int UnlockLevel;
    public string Prerequisite;
}

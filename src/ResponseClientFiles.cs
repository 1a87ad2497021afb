/*
 * Response payload with a string-to-string map of changed directories, exposed by
 * GameData.ClientFilesData.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;

[Serializable]
public class ResponseClientFiles : PMFNetResponseData
{
    public Dictionary<string, string> ChangedDirectories = new Dictionary<string, string>();
}

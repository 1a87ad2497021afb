/*
 * Request payload carrying a string-to-string map of directory checksums.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

public class RequestClientFiles : PMFNetRequestData
{
    public Dictionary<string, string> DirectoryChecksums = new Dictionary<string, string>();
}

/*
 * Request payload mapping metric ids to values, filled by the challenge handler's SendMetrics.
 */
using System.Collections.Generic;
using Priberen.MobileFramework;

public class RequestChallengeProgress : PMFNetRequestData {
        public Dictionary<string, int> Metrics;
}

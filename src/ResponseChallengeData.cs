/*
 * Serializable challenge payload: id, expiry time, tracked metric, current progress and goal.
 */
using System;
using Priberen.MobileFramework;

[Serializable]
public class ResponseChallengeData : PMFNetResponseData {
        public string ChallengeId;
        public long ExpiryTime;
        public string TrackedMetric;
        public int Progress;
        public int Goal;
}

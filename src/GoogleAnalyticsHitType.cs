/*
 * Enumerates the Google Analytics hit types, from page views to timing.
 */
using UnityEngine;

public enum GoogleAnalyticsHitType { PAGEVIEW, APPVIEW, EVENT, TRANSACTION, ITEM, SOCIAL, EXCEPTION, TIMING }

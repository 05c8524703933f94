/*
 * Adds one event-name constant to EventsCenter, for use as a Register and Broadcast key.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;

namespace PluginsTemplate.Events
{
  public class DefaultEventsCenter : EventsCenter
  {
    public static readonly string OnDefaultEvent = "OnDefaultEvent";
  }
}

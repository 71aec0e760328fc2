/*
 * Missile row: prefab, scale array, event names for create, start, collide and removal, and an
 * icon.
 */
using System;

public class ConfigMissile : ConfigBase
{
    public String Prefab;
    public float[]Scale;
    public String CreateEvent;
    public String StartEvent;
    public String CollideEvent;
    public String RemovedEvent;
    public String IconName;
}

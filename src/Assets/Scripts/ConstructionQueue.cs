/*
 * Holds the state of one queued build: ids, timings, target, colour and progress bar.
 */
using UnityEngine;

public struct ConstructionItem
{
	public int ItemID;
	public float TotalTime;
	public float BuildTime;
	public MapEntity objectRef;
	public Color origColor;
	public HealthBar mProgress;
};

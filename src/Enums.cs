/*
 * Declares point-of-interest types and the three spatial movement axes.
 */
using UnityEngine;
using UnityEngine.UI;

public enum POIType
{
	Move,
	Action,
}

public enum MovementAxis
{
	X,
	Y,
	Z
}

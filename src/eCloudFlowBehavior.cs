/*
 * Names two cloud flow modes: alternating between left and right, or all one way.
 */
using UnityEngine;

public enum eCloudFlowBehavior
{
	SwitchLeftRight,
	FlowTheSameWay
}

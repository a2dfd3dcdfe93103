/*
 * Serializable plain data holder for one Lanternal's state, so Unity can save and show it; it has
 * no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class MultiLanternalManager
{
	public GameObject ThisLanternal;
	public Vector3 curDirection;
	public GameObject LanternalSprite;
	public Animator lanternalAnim;
	public float vanishTimer;
	public float trackTimer;
	public GameObject curParticle;
	public bool tracking;
	public float attackTimer;
	public Vector3 attackDestination;
	public int hoverDir = -1;
	public string curState = "Vanish";
} // MultiLanternalManager

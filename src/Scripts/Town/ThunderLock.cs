/*
 * A gate whose LockedMagic object is removed by DragonFlame once UIScript.BossAccess allows it.
 * LockBossRoom activates NewWalls only after LockedMagic is gone. UnlockWinScreen removes
 * LockedMagic only while NewWalls is inactive.
 */
using UnityEngine;

public class ThunderLock : MonoBehaviour
{
    private UIScript inventory;
    [SerializeField] private GameObject LockedMagic;
    [SerializeField] private GameObject NewWalls;

    // Start is called before the first frame update
    private void Start()
    {
        inventory = FindObjectOfType<UIScript>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "DragonFlame" && inventory.BossAccess())
        {
            // Below level 3 the flame also calls ShatterMedal; from level 3 up, LockedMagic is
            // removed without it.
            if(ProgressManager.Instance.CurrentLevel() < 3)
            {
                inventory.ShatterMedal();
            }
            LockedMagic.SetActive(false);
        }
    }

    public void LockBossRoom()
    {
        if(LockedMagic.activeSelf == false)
        {
            NewWalls.SetActive(true);
        }
    }

    public void UnlockWinScreen()
    {
        if(NewWalls.activeSelf == false)
        {
            LockedMagic.SetActive(false);
        }
    }
}

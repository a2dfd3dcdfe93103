/*
 * A component with no behaviour; GetItem finds it to destroy its object when the HeartMedal is
 * picked up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FireUpgrades : MonoBehaviour
{

}

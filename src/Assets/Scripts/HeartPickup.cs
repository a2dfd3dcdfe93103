/*
 * A heart drop that restores health through UIScript.GrabHeart when touched. It blinks during the
 * second half of its lifetime and disappears when that time runs out or when the camera leaves its
 * room.
 */
using UnityEngine;

public class HeartPickup : MonoBehaviour
{
  [SerializeField] private float despawnSpeed = 10f;
  [SerializeField] private float blinkSpeed = 0.5f;

  private UIScript health;
  private float despawnTimer;

  private bool blink;
  private float blinkTimer;
  private bool visible = true;

  private Renderer heartRend;

  void Start()
  {
    despawnTimer = despawnSpeed;
    health = FindObjectOfType<UIScript>();
    heartRend = GetComponent<Renderer>();
  }

  void Update()
  {
    despawnTimer -= Time.deltaTime;

    // Blinking starts once half the lifetime has passed; with the defaults, that is after 5 of 10
    // seconds.
    if(!blink && despawnTimer < (despawnSpeed / 2))
    {
      blink = true;
    }
    if(blink)
    {
      // Visibility toggles every blinkSpeed seconds. blinkTimer starts at 0, so the first toggle
      // hides the heart immediately.
      if(blinkTimer <= 0)
      {
        visible = !visible;
        blinkTimer = blinkSpeed;
      }
      blinkTimer -= Time.deltaTime;
    }
    heartRend.enabled = visible;

    if(despawnTimer < 0)
    {
      Destroy(gameObject);
    }

    // The heart expects a parent. It is removed unless the main camera sits exactly at the parent
    // position plus (-1.3, 0, -20).
    if(transform.parent.transform.position + new Vector3(-1.3f, 0f, -20f) != Camera.main.transform.position)
    {
      Destroy(gameObject);
    }
  }

  void OnTriggerEnter(Collider other)
  {
    if(other.CompareTag("Player"))
    {
      health.GrabHeart();
      Destroy(gameObject);
    }
  }
}

using UnityEngine;

/// <summary>
/// Recolours the room and re-enables its assigned doors on every frame. Only the start-room colour
/// waits for the builder to finish; yellow can show before that.
/// </summary>
public class RoomManager : MonoBehaviour {

    [SerializeField]
    private GameObject[] RightDoors;
    [SerializeField]
    private GameObject[] LeftDoors;
    [SerializeField]
    private GameObject[] TopDoors;
    [SerializeField]
    private GameObject[] BottomDoors;

    private bool startLocation;
    private bool roomFits;
    private bool isConnected;

    [Tooltip("Does this room have this door?")]
    public int rightDoor = -1;
    [Tooltip("Does this room have this door?")]
    public int leftDoor = -1;
    [Tooltip("Does this room have this door?")]
    public int topDoor = -1;
    [Tooltip("Does this room have this door?")]
    public int bottomDoor = -1;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // If this is the starting room...
        if (startLocation && MapBuilder.mapBuilder.AreRoomsSpawned() == true)
        {
            // Make it green!
            gameObject.GetComponent<Renderer>().material.color = Color.green;
        }
        // Connected rooms are yellow.
        else if (isConnected == true)
        {
            gameObject.GetComponent<Renderer>().material.color = Color.yellow;
        }
        else if (MapBuilder.mapBuilder.AreRoomsSpawned() == true)
        {
            gameObject.GetComponent<Renderer>().material.color = Color.red;
        }

        // Activate the assigned doors on this screen.
        if (rightDoor > -1)
        {
            // Doors are only ever switched on here. Setting a field back to -1 later leaves the
            // door that was already active still showing.
            RightDoors[rightDoor].SetActive(true);
        }
        if (leftDoor > -1)
        {
            LeftDoors[leftDoor].SetActive(true);
        }
        if (topDoor > -1)
        {
            TopDoors[topDoor].SetActive(true);
        }
        if (bottomDoor > -1)
        {
            BottomDoors[bottomDoor].SetActive(true);
        }
    }

    // This function checks if this room is the starting room.
    void OnTriggerEnter(Collider other)
    {
        // If I touch the start and we are on the same position...
        if (other.tag == "StartingRoom" && other.transform.position == transform.position)
        {
            // Its the start!
            startLocation = true;
        }
    }

    // OnTriggerExit does not work here, since building the map
    // places two rooms in the same spot just to enter then exit.

    // So OnTriggerStay is used instead.
    void OnTriggerStay(Collider other)
    {
        // Only connect rooms once the builder has finished making the map.
        if (other.tag == "Room" && MapBuilder.mapBuilder.AreRoomsSpawned() == true)
        {
            // If this is the starting room or is already connected...
            if (startLocation == true || isConnected == true)
            {
                // Connect the touching room too.
                other.GetComponent<RoomManager>().ItConnects();
            }
        }
    }

    /// <summary>
    /// Once set, roomFits is never cleared by this class.
    /// </summary>
    public void RoomIsSpawned()
    {
        roomFits = true;
    }

    public bool HasRoomSpawned()
    {
        return roomFits;
    }

    /// <summary>
    /// Connection is one-way and permanent. Through OnTriggerStay it spreads from the start room to
    /// each touching room, one physics step at a time.
    /// </summary>
    public void ItConnects()
    {
        isConnected = true;
    }
}

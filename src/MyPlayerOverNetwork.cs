using UnityEngine;

/// <summary>
/// Moves remote copies of a car toward the synced position and copies their speed and gear; the
/// owner only records its own values for sending.
/// </summary>
public class MyPlayerOverNetwork : MonoBehaviour {
	public static MyPlayerOverNetwork instance;
	public float speed ;
	int gear ;
	public float respectiveSpeed ;
	Vector3 latestCorrectPos;
	Vector3 onUpdatePos;
	float fraction;
	TransformCarController CarControl;
	double m_LastNetworkDataRecievedTime;

	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		CarControl = transform.GetComponent<TransformCarController>();
		if(!gameObject.GetPhotonView().isMine)
		{
			// Only remote copies enable their mesh collider.
			transform.GetComponentInChildren<MeshCollider>().enabled = true;
		}
	}
	void FixedUpdate() 
	{
		if (!PhotonNetwork.inRoom || !GameManager.instance.isMultiPlayerMode) {
			return;
		}
		if (gameObject.GetPhotonView ().isMine) {
			speed = CarControl.velo;
			gear = CarControl.gear;
		} else if (!gameObject.GetPhotonView ().isMine && PlayerCarsManager.ins.isRaceStarted) {
			float pingnetwork = PhotonNetwork.GetPing () * 0.001F;
			float lagnetwork = (float)(PhotonNetwork.time - this.m_LastNetworkDataRecievedTime);
			float timeInterpolation = pingnetwork + lagnetwork;
			// Gear 0 is raised to 1 on remote copies before it is applied.
			if (gear == 0) {
				gear = 1;
			}
			// Extrapolates forward by ping plus time since the last packet, plus a fixed 9 units
			// ahead. Lerping by deltaTime closes only a small fraction of the gap each step.
			Vector3 curpos = this.latestCorrectPos + base.transform.forward * timeInterpolation + (base.transform.forward * 9f );
			Vector3 pos = Vector3.Lerp (base.transform.position, curpos, Time.deltaTime);
			base.transform.position = pos;
			CarControl.velo = speed;
			CarControl.gear = gear;
		}
	}

	// This gets called by Photon automatically on sender AND receiver side.
	// You can choose what data to send. Only the owner player must send data, the rest just receive it.
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		if (stream.isWriting) 
		{
			// Send data to server
			// This is our own local player: send position to others
			Vector3 pos = transform.position;
			// The owner writes position, speed and gear in this order; the reader must read them
			// in the same order.
			stream.Serialize(ref pos); 
			stream.Serialize(ref speed);
			stream.Serialize(ref gear);
		}
		else 
		{
			// Receive data from server
			// This is a remote player: recieve its position to visualize it locally
			Vector3 receivedPos = Vector3.zero;

			stream.Serialize(ref receivedPos);
			stream.Serialize(ref speed);
			stream.Serialize(ref gear);
			latestCorrectPos = receivedPos;
			onUpdatePos = transform.position;
			fraction = 0;
			m_LastNetworkDataRecievedTime = info.timestamp;
		}
	}
}

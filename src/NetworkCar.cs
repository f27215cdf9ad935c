using UnityEngine;

/// <summary>
/// Syncs steering, throttle and pose for cars driven through CarUserControl, and smooths remote
/// copies toward the last received pose.
/// </summary>
public class NetworkCar : Photon.PunBehaviour {

	private CarUserControl m_CarInput;
	private TransformCarController CarControl;

	// Values that will be set when we do network syncing.
	// Other player's cars that we might be seeing on the screen need to have the values set whenever no local player is around to control that car.
	// So when you are the player on your phone, you need to send your car's data to the other player's devices, and vice versa.

	// When network clients update each other, it is never at the exact same "time", so we need to approximate and interpolate to where we expect the
	// car to be. We store velocity values from the last network update, so we always 'drive' towards the rough area they should currently be at right now.
	private Vector3 currentVelocity;
	private float updateTime;

	void Awake() 
	{
		m_CarInput = GetComponent<CarUserControl>();
		CarControl = transform.GetComponent<TransformCarController>();
		if(!gameObject.GetPhotonView().isMine)
		{
			// Remote copies have their collider disabled, so only the local car collides on this
			// device.
			transform.GetComponentInChildren<MeshCollider>().enabled = false;
		}
	}


	// FixedUpdate is better for physics calculations
	public void FixedUpdate() 
	{
		if (!PhotonNetwork.inRoom || !GameManager.instance.isMultiPlayerMode) {
			return;
		}
		if (!photonView.isMine && PlayerCarsManager.ins.isRaceStarted) {
			// In order to mitigate/smooth out latency, we look back at where this remote player's car was at the last network update

			//and the time we waited since then, and then determine where they COULD BE NOW based on that
			Vector3 curpos = this.correctPlayerPos + base.transform.forward * (Time.time - this.updateTime);
			// Update the remote player
			this.transform.position = Vector3.Lerp(this.transform.position, curpos , Time.deltaTime * 4);
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, this.correctPlayerRot , Time.deltaTime * 4f);
		}
	}

	private Vector3 correctPlayerPos;
	private Quaternion correctPlayerRot;

	// This gets called by Photon automatically on sender AND receiver side.
	// You can choose what data to send. Only the owner player must send data, the rest just receive it.
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		if (stream.isWriting) 
		{

			// Send data to server
			// This is our own local player: send position to others
			stream.SendNext(m_CarInput.Steer);
			stream.SendNext(m_CarInput.Accell);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

		}
		else 
		{

			// Receive data from server
			// This is a remote player: recieve its position to visualize it locally
			m_CarInput.Steer = (float)stream.ReceiveNext();
			m_CarInput.Accell = (float)stream.ReceiveNext();
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			// Local receive time is used, not the sender timestamp, so the projection ignores
			// transit delay.
			updateTime = Time.time;
		}
	}
}

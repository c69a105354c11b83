/*
 * Trigger zone on a plot. When a collider named "seed" enters, the seed and the plot both allow
 * planting, and the plot has no pdate, it sends a "plant" session message with the plot and seed
 * ids over the socket and marks the seed as planted.
 */
using UnityEngine;

public class plotScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log(other.name);
		gardenSeed seed = other.GetComponentInParent<gardenSeed>();
		plot plot = GetComponentInParent<plot>();
		if (other.name == "seed" && seed.canPlant() && plot.canPlant())
		{
			itemInfo plotInfo = GetComponentInParent<itemInfo>();
			if (plotInfo.data["pdate"] == null)
			{
				itemInfo seedInfo = other.GetComponentInParent<itemInfo>();
				// The buffer size grows with both id lengths on top of a fixed overhead.
				Message message = new Message(new byte[10 + plotInfo.id.Length + seedInfo.id.Length + 8]);
				message.bytes[0] = Message.HEADER_SESSION;
				message.SetString("plant").SetString(plotInfo.id).SetString(seedInfo.id);
				NodeIOClient.Socket.Send(message.GetBuffer());
				seed.planted();
			}
		}
	}

	private void Update()
	{
	}
}

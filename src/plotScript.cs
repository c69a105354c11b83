using UnityEngine;

public class plotScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log(other.name);
		gardenSeed componentInParent = other.GetComponentInParent<gardenSeed>();
		plot componentInParent2 = GetComponentInParent<plot>();
		// A seed must touch a collider named "seed", and both the seed and the plot must allow
		// planting.
		if (other.name == "seed" && componentInParent.canPlant() && componentInParent2.canPlant())
		{
			itemInfo componentInParent3 = GetComponentInParent<itemInfo>();
			// Checks the item's own data again, so an already planted plot does not send a second
			// request.
			if (componentInParent3.data["pdate"] == null)
			{
				itemInfo componentInParent4 = other.GetComponentInParent<itemInfo>();
				// The buffer size is 10 bytes plus both id lengths plus 8.
				Message message = new Message(new byte[10 + componentInParent3.id.Length + componentInParent4.id.Length + 8]);
				message.bytes[0] = Message.HEADER_SESSION;
				message.SetString("plant").SetString(componentInParent3.id).SetString(componentInParent4.id);
				NodeIOClient.Socket.Send(message.GetBuffer());
				// The seed is told it was planted right after sending, without waiting for any
				// reply.
				componentInParent.planted();
			}
		}
	}

	private void Update()
	{
	}
}

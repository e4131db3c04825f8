/*
 * Registers each receiver with the shared ShadowReceiverControl when it initializes.
 */
using UnityEngine;

public class ExtendShadowReceiver : ShadowReceiver
{
	protected override void OnInit()
	{
		SingletonMB2<ShadowReceiverControl>.instance.AddReceiver(this);
	}
}

/*
 * Routes text messages to the child notifications: ShowMessage takes the first one not busy, and
 * when all are busy the message waits in a FIFO queue. Each notification reports the end of its
 * cycle through OnNotificationFree, and the manager then hands it the oldest queued message. A
 * message is queued only if it is neither already queued nor on a busy notification, so repeats
 * while one is pending are dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KSNotificationManager : ChainsawSingleton<KSNotificationManager>
{
	private KSNotification[]	mNotifications;

	private Queue<string> 		mMessageQueue;
	private KSNotification		mLastShown;

	protected override void Awake()
	{
		base.Awake();

		mMessageQueue = new Queue<string>();

		InitializeNotifications();
	}

	private void InitializeNotifications()
	{
		mNotifications = GetComponentsInChildren<KSNotification>();
		KSNotification lCurrent = null;
		for(int i = 0; i < mNotifications.Length; i++)
		{
			lCurrent = mNotifications[i];
			// Each is reset off-screen and marked free before subscribing, so the first
			// ShowMessage finds all of them available.
			lCurrent.ForceHide();

			lCurrent.OnNotificationFree += OnNotificationFree;
		}
	}

	private void OnNotificationFree(KSNotification aNotification)
	{
		if(mMessageQueue.Count > 0)
		{
			string lMessage = mMessageQueue.Dequeue();
			aNotification.Show(lMessage);
		}
	}

	public void ShowMessage(string aNotificationMessage)
	{
		KSNotification lNotif = GetFreeNotification();
		if(lNotif == null)
		{
			EnqueueMessage(aNotificationMessage);
		}
		else
		{
			lNotif.Show(aNotificationMessage);
			mLastShown = lNotif;
		}
	}

	private void EnqueueMessage(string aMessage)
	{
		if(!mMessageQueue.Contains(aMessage) && !NotificationsContainMessage(aMessage))
		{
			mMessageQueue.Enqueue(aMessage);
		}
	} 

	private bool NotificationsContainMessage(string aMessage)
	{
		for(int i = 0; i < mNotifications.Length; i++)
		{
			if(mNotifications[i].Busy && mNotifications[i].Message == aMessage)
			{
				return true;
			}
		}

		return false;
	}

	private KSNotification GetFreeNotification()
	{
		for(int i = 0; i < mNotifications.Length; i++)
		{
			if(!mNotifications[i].Busy)
			{
				return mNotifications[i];
			}
		}

		return null;
	}
}

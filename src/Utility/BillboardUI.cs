/*
 * Keeps this object facing the same way as the main camera by copying the camera's forward each
 * LateUpdate; Start logs and rethrows when no main camera exists.
 */
using System;
using UnityEngine;
using App.Helper;

namespace Utility
{
	public class BillboardUI : MonoBehaviour
	{
		private Transform cameraTransform;

		private void Start()
		{
			try
			{
				cameraTransform = Camera.main.transform;
			}
			catch (NullReferenceException nullExecption)
			{
				LogHelper.DebugException(nullExecption, "No active camera in scene.", LoggerColor.red);
				throw;
			}
		}
		
		private void LateUpdate()
		{
			if (isActiveAndEnabled)
			{
				transform.forward = cameraTransform.forward;
			}
		}
	}
}

/*
 * Picks the single headset implementation for the running app. The constructor asks a native
 * library for the VR SDK name, maps that name to a headset class, and stores the result both in
 * the device list and in Hmd. Unrecognised or empty names fall back to a Cardboard probe on
 * Android, and otherwise to the dummy headset.
 */
using System.Text;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Zendeto.Log;

namespace Zendeto.Device{
	internal class Factory
	{
		private List<Device> devices;
		private HMD hmd;
		private const string dllLocation = "Zendeto_Native_DataCollector";
		
		public Factory()
		{
			devices = new List<Device>();
			// Detection runs here, so GetAllDevice and Hmd are filled as soon as construction
			// returns.
			DetectAllDevices(GetSdkType());
		}
		
		/// <summary>
		/// Any nonzero status from the native call, or a helper that can't be loaded, yields an
		/// empty name, which falls to the default branch below. The buffer holds up to 1024
		/// characters.
		/// </summary>
		private string GetSdkType()
		{
			StringBuilder s= new StringBuilder(1024);
			try {
				if(zendetoGetVrSdkType(s) != 0){
					return "";
				}
			} catch (TypeLoadException) {
				return "";
			}
			return s.ToString();
		}
		
		private void DetectAllDevices(string sdkDetected)
		{
			Logger.Instance.Log(Logger.Type.Debug, "SDK detected = "+sdkDetected);			

			switch(sdkDetected){
				case "OculusDk1" :
					// The number passed selects the kind label that OculusHMD reports: 1 for DK1,
					// 2 for DK2, 3 for CV1.
					hmd = new OculusHMD(1);
					Logger.Instance.Log(Logger.Type.Info,"Oculus DK1 detected!");
					break;
				case "OculusDk2" :
					hmd = new OculusHMD(2);
					Logger.Instance.Log(Logger.Type.Info,"Oculus DK2 detected!");
					break;
				case "OculusVc1" :
					hmd = new OculusHMD(3);
					Logger.Instance.Log(Logger.Type.Info,"Oculus CV1 detected!");
					break;
				case "Vive" :
					hmd = new ViveHMD();
					Logger.Instance.Log(Logger.Type.Info,"HTC Vive detected!");
					break;
				case "GearVR" :
					hmd = new GearVRHMD();
					Logger.Instance.Log(Logger.Type.Info,"GearVR SDK detected");
					setAndroidActivity();
					break;
				case "Cardboard" :
					hmd = new CardboardHMD();
					Logger.Instance.Log(Logger.Type.Info,"Cardboard SDK detected");
					setAndroidActivity();
					break;
				default :
					Logger.Instance.Log(Logger.Type.Debug, "Application.platform ==" + UnityEngine.Application.platform);
					if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
					{
						try 
						{
							hmd = new CardboardHMD();
							// An absent Cardboard is turned into an exception so that it shares
							// the catch path with a constructor that throws; both end on the dummy
							// headset.
							if (hmd.IsPresent)
							{
								Logger.Instance.Log(Logger.Type.Info,"Cardboard SDK detected without lib");
								setAndroidActivity();
							}
							else
								throw new System.Exception("Cardboad is not present");
						} 
						catch (Exception)
						{
							Logger.Instance.Log(Logger.Type.Error,"No VR HMD SDK detected, please import one in your project");
							hmd = new DummyHMD();
						}
					}
					else
					{
						Logger.Instance.Log(Logger.Type.Error,"No VR HMD SDK detected, please import one in your project");
						hmd = new DummyHMD();
					}
					break;
			}
			
			// Every branch assigns hmd before this point, so the list receives one entry.
			devices.Add(hmd);
		}
		
		public void setAndroidActivity()
		{
			// Only writes a debug log line.
			Logger.Instance.Log(Logger.Type.Debug, "setAndroidActivity() called");
		}
		
		public List<Device> GetAllDevice()
		{
			return devices;
		}
		
		public HMD Hmd
		{
			get
			{
				return hmd;
			}
		}
		
		/// <summary>
		/// The native entry fills the builder with an ANSI SDK name; GetSdkType treats any nonzero
		/// return as failure.
		/// </summary>
		[DllImport(dllLocation, EntryPoint = "zendetoGetVrSdkType", CharSet = CharSet.Ansi)]
		private static extern int zendetoGetVrSdkType(StringBuilder SdkType);
	}
}

/*
 * Classifies the GPU by substring checks on SystemInfo.graphicsDeviceName; isDeveiceWeak matches a
 * short list of Adreno and PowerVR SGX names, and isDeveiceMedium always returns false.
 */
using UnityEngine;

public static class DeviceProperties
{
    //Device name format samples: 
    //Adreno (TM) 200, PowerVR SGX 540
    public static bool isDeveiceWeak()
    {
        // Adreno names match if 200 or 205 appears anywhere in them.
        if((SystemInfo.graphicsDeviceName.Contains("Adreno") && SystemInfo.graphicsDeviceName.Contains("200")) ||
			(SystemInfo.graphicsDeviceName.Contains("Adreno") && SystemInfo.graphicsDeviceName.Contains("205")) ||
            SystemInfo.graphicsDeviceName.Contains("PowerVR SGX 530") ||
            SystemInfo.graphicsDeviceName.Contains("PowerVR SGX 535") ||
            SystemInfo.graphicsDeviceName.Contains("PowerVR SGX 540")) {
            return true;
        }
        return false;
    }
	
	public static bool isDeveiceMedium(){
		return false;
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Tilt input source: reads gravity from the gyroscope when it works, otherwise low-pass filtered
/// accelerometer data, and exposes currentInput in -1..1.
/// </summary>
public class GyroControl : MonoBehaviour {

    private static GyroControl instance;

    private readonly float accelerometerUpdateInterval = 1.0f / 60.0f;   // The update interval of the gyroscope.
    private float lowPassKernelWidthInSeconds = 0.1f;   // The adaptive filter cut off frequency for the accelerometer (in seconds).
    private float lowPassFilterFactor = 1;   // The low pass filter factor used for the adaptive filter on the accelerometer.

    private Gyroscope gyro;
    private bool deviceHasGyro;
    private bool deviceHasAccel;
    public float xLimit = 0.45f;
    private Vector3 filteredAccelValue;    // Low pass filter value for the accelerometer.
    
    private bool logState = true;
    public float currentInput;
    public float rawX;
    
    /// <summary>
    /// Created lazily on first access, so the sensors only start once something asks for input.
    /// </summary>
    public static GyroControl Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }

            return instance;
        }
    }

    private static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<GyroControl>(null);
        instance.Init();
        instance.StartGyro();
    }
    
    public void Init()
    {
        // Assignment inside the condition: deviceHasGyro takes the support flag, and
        // deviceHasAccel is only set when there is no gyro.
        if (deviceHasGyro = SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.updateInterval = accelerometerUpdateInterval;
            
            gyro.enabled = true;
            // 1/60 divided by 0.1 gives about 0.167, the share of each new sample blended into the
            // filtered value.
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        
            if (logState)
            {
            }
        }
        else if (deviceHasAccel = SystemInfo.supportsAccelerometer)
        {
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        
            if (logState)
            {
            }
        }
        else if (logState)
        {
        }
    }
    
    public void StartGyro()
    {
        if (deviceHasGyro)
        {
            RestartCoroutine("GetGyroState"); 
        }
        else if (deviceHasAccel)
        {
            RestartCoroutine("GetAccelState"); 
        }
    }
    
    public void StopGyro()
    {
        StopAllCoroutines();
        
        if (gyro != null)
        {
            gyro.enabled = false;
        }
    }

    private IEnumerator GetGyroState()
    {
        gyro.enabled = true; //to be sure
        int counter = 5;
        // Gravity can read zero before the first frame, so one frame passes before the reference
        // value is taken.
        yield return null; //try to wait at least frame to get normal non-zero gravity
        
        Vector3 initGravity = gyro.gravity;
        Vector3 currGravity = initGravity;
        
        while (true)
        {
            currGravity = gyro.gravity;
            
            // A gravity that stays zero or never moves from its first reading counts as a dead
            // gyro; after 5 such frames in a row input switches to the accelerometer.
            if (currGravity.Equals(Vector3.zero) || currGravity.Equals(initGravity))
            {
                counter--;
            }
            else
            {
                counter = 5;
            }
            
            if (counter <= 0)
            {
                deviceHasGyro = false;

                // If no accelerometer exists either, the loop goes on reading the unchanged
                // gravity.
                if (deviceHasAccel = SystemInfo.supportsAccelerometer)
                {
                    lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
                    RestartCoroutine("GetAccelState");
                    yield break; //just in case
                }
            }
            
            rawX = currGravity.x;
            // Clamped to ±xLimit then scaled: with xLimit 0.45, a raw 0.225 gives 0.5 and anything
            // at or past 0.45 gives 1.
            currentInput = (Mathf.Clamp(rawX, -xLimit, xLimit)) / xLimit;

            yield return null;
        }
    }
    
    private IEnumerator GetAccelState()
    {
        float filteredAccelValue = Input.acceleration.x;
        yield return null;
        
        while (true)
        {
            rawX = Input.acceleration.x;
        
            // Low pass filter the accelerometer values
            filteredAccelValue = Mathf.Lerp(filteredAccelValue, rawX, lowPassFilterFactor);
            currentInput = (Mathf.Clamp(filteredAccelValue, -xLimit, xLimit))/ xLimit;
            
            yield return null;
        }
    }
    
    private void RestartCoroutine(string funcName)
    {
        // Stopping first keeps two copies of the same coroutine from running at once.
        StopCoroutine(funcName);
        StartCoroutine(funcName);
    }

}

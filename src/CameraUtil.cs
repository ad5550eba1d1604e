/*
 * Letterboxes the listed cameras to a fixed 270x480 portrait aspect and drives a decaying shake on
 * the main camera. Awake computes the viewport rect and the static resolutionScale, then records
 * the main camera's resting position p and rotation q. LateUpdate rewrites the camera transform
 * from p and q every frame, so other code that moves the camera has to change p or q instead.
 * Shake and its S/M/L presets go through the static I, so an Awake must have run first.
 */
using UnityEngine;

public class CameraUtil : MonoBehaviour
{
	public Camera[] fixedCamera;

	int fixWidth = 270;
	int fixHeight = 480;
	
	public static float resolutionScale = -1f;
	
	public static CameraUtil I;
	public static Camera main;
	public static Vector3 p;
	public static Quaternion q;
	float shakePower;
	float shakeDamper;
	Vector3 shakeR;

	void Awake()
	{
		if( fixedCamera != null )
		{
			Rect rect = calc_aspect( fixWidth, fixHeight, out resolutionScale );

			foreach( Camera cam in fixedCamera )
			{
				cam.rect = rect;
			}
		}

		I = this;
		main = Camera.main;
		p = main.transform.position;
		q = main.transform.rotation;
	}

	Rect calc_aspect( float width, float height, out float res_scale )
	{
	    float aspect_target = width / height;           // 固定解像度の縦横比
	    float aspect_screen = (float)Screen.width / (float)Screen.height;  // Screenの縦横比
	    // A ratio above 1 means the screen is wider than the target. For example, a 1080x1920
	    // screen gives 0.5625, which equals 270/480, so the ratio is 1: the else branch yields the
	    // full rect and a scale of 1920/480 = 4.
	    float aspect_ratio = aspect_screen / aspect_target;
	    Rect rect = new Rect(0,0,1,1);

	    if (1.0f > aspect_ratio)
	    {                                      // 縦に余白をいれる
	        rect.x = 0;
	        rect.width = 1.0f;
	        rect.y = (1.0f - aspect_ratio) / 2.0f;
	        rect.height = aspect_ratio;
	        res_scale = Screen.width / width;
	    }
	    else
	    {                                                   // 横に余白をいれる
	        aspect_ratio = 1.0f / aspect_ratio;
	        rect.x = (1.0f - aspect_ratio) / 2.0f;
	        rect.width = aspect_ratio;
	        rect.y = 0;
	        rect.height = 1.0f;
	        res_scale = Screen.height / height;
	    }

	    return rect;
	}
	
	void LateUpdate()
	{
		if( shakePower > 0 )
		{
			// Halving the previous offset keeps successive frames related, while the random term
			// adds up to shakePower degrees.
			shakeR = 0.5f*shakeR + UnityEngine.Random.onUnitSphere * shakePower;
			// With the defaults (2, 1/8), the power falls to 0 after 16 frames.
			shakePower = (shakePower - shakeDamper).ClampMin(0f);
		}
		main.transform.SetPositionAndRotation( p, q * Quaternion.Euler( shakeR ) );
	}

	public static void Shake( float power=2f, float damper=1f/8f )
	{
		I.shakePower = power;
		I.shakeDamper = damper;
	}
	public static void ShakeS()
	{
		Shake( 2f, 1f/8f*0.75f );
	}
	public static void ShakeM()
	{
		Shake( 4f, 1f/8f*1.5f );
	}
	public static void ShakeL()
	{
		Shake( 8f, 1f/8f*2f );
	}
}

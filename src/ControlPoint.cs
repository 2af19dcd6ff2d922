/*
 * Lets the user reshape a closed face outline by dragging twelve control spheres, then cuts the
 * camera image along that outline into a square PNG with a transparent background. Start places
 * the spheres from a fixed screen layout and sets the drag limits. Update picks a sphere by
 * raycast and drags it; checkConsistency can veto a move, and accepted moves are written into
 * listPoint. OnRenderObject rebuilds the LineRenderer from listPoint as chained Catmull-Rom
 * segments. SlicePicture hides the spheres, renders the camera, keeps the pixels between red runs,
 * crops them, saves them, assigns the result to faceMaterial and loads the Comic scene.
 */
using System;
using System.IO;
using UnityEngine;

public class ControlPoint : MonoBehaviour
{
	

	[SerializeField]
	private Material pointColor;

	[SerializeField]
	private Material screenShot;

	[SerializeField]
	private GameObject controlPoint;

	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	private Camera arCamera;

	[SerializeField]
	private Material faceMaterial;

	
	
	/// <summary>
	/// InitializePointFace sets this back to 12 whatever the inspector holds, and drawEars
	/// hard-codes indices 0 to 11.
	/// </summary>
	[SerializeField]
	private int listSize = 12;

	/// <summary>
	/// Each interpolated segment adds this many LineRenderer positions, so 7 gives 7 per segment.
	/// </summary>
	[SerializeField]
	private int curvePrecison = 7;

	/// <summary>
	/// Current world positions, read by drawEars and drawSimple on every render and updated by
	/// drags.
	/// </summary>
	private Vector3[] listPoint;

	/// <summary>
	/// Spawn positions, used by ResetControlPointPosition and as the centre of the drag radius in
	/// checkConsistency.
	/// </summary>
	private Vector3[] originalPosition;

	/// <summary>
	/// Each sphere is named by its index, so checkIfSphereTouched can map a raycast hit back to
	/// this array.
	/// </summary>
	private GameObject[] listSphere;

	/// <summary>
	/// Index of the sphere being dragged, or -1 when no drag is active.
	/// </summary>
	private int movingSphere;

	/// <summary>
	/// Half the starting x gap between spheres 0 and 1; checkConsistency keeps each ear pair at
	/// least this far apart in x.
	/// </summary>
	private float distance_ear;

	private float distance;

	private Camera current;
	
	[SerializeField]
	private bool isEarActivated = true; 

	[SerializeField]
	private LineRenderer lineRenderer;

	/// <summary>
	/// Depth of the plane on which spheres, curve positions and GL vertices are placed.
	/// </summary>
	private float z = 4f;

	private float max_limit;

	/// <summary>
	/// Write cursor into the LineRenderer positions; drawEars and drawSimple reset it and
	/// InterpolatePoints advances it.
	/// </summary>
	private int current_index;

	/**
	 * Prepare the picture for processing, and go to the Comic Scene.
	 */
	public System.Collections.IEnumerator SlicePicture()
	{	
		// We need to wait for the end of the frame before taking the screenshot
		yield return null;
		

		// The processed screenshot becomes the face texture before the scene changes.
		faceMaterial.mainTexture = takeScreenShot();
		// GameObject.Find returns null if no object named MetricsController exists, and the next
		// call would then throw.
		FlurryMetricsController metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		metrics.flurryEvent("Comic Pic Taken", false, false);
		SceneLoader.loadScene ("Comic");
		
		
		
	}

	public void ResetControlPointPosition()
	{
		// Puts every point and its sphere back where InitializePointFace spawned it.
		for(int i = 0; i < listSize; i++)
		{
			listPoint[i] = originalPosition[i];
			listSphere[i].transform.position = listPoint[i];
		}
	}
	
	
	void Start ()
	{ 
		current = arCamera;
		InitializePointFace();
		// The 12 segments of either drawing mode each add 7 positions, plus one closing position:
		// 12 × 7 + 1 = 85.
		lineRenderer.SetVertexCount(listSize * curvePrecison + 1);
		movingSphere = -1;
		distance = InitialiseGeometry(z);
		// Replaces the max_limit computed in InitializePointFace, so the drag radius becomes 200
		// times the world length of half a pixel.
		max_limit = 200f * distance;
	}
	
	/// <summary>
	/// The world distance between two screen points one pixel apart vertically at depth onPlane,
	/// halved, gives a per-pixel world scale for that plane.
	/// </summary>
	private float InitialiseGeometry (float onPlane)
	{
		//convert the bottom-left corner of the screen to a world point
		Vector3 start = current.ScreenToWorldPoint(new Vector3(0, 0, onPlane));
		//convert the same x and y as above, but add about one pixel to the y co-ordinate
		Vector3 end = current.ScreenToWorldPoint(new Vector3(0, 1f / Screen.height * current.pixelHeight, onPlane));
		//returns the distance between the two above points, / 2 (otherwise it's a little long)
		return Vector3.Distance(start, end) / 2f;
	}
	
	
	void Update ()
	{
		
		
		//first check to see if anythings been touched
		if(Input.touchCount > 0)
		{
			Debug.Log((Input.GetTouch(0).position).y);
			// Touches in the top band, 58.5 pixels per 1024 of screen height, end any drag and are
			// ignored.
			if((Input.GetTouch(0).position).y > Screen.height - 58.5f * Screen.height/1024)
			{
				movingSphere = -1;
				return;
			}
			// The first frame of a touch only picks a sphere; later frames move it.
			if(movingSphere >= 0)
			{
				moveSphereNumber (movingSphere);
			}else{
				checkIfSphereTouched();
			}
			

		}
		
	}

	protected virtual bool checkIfSphereTouched(){
		//we'll use a ray to check whats under the touch co-ordinates, create it
		Ray ray = current.ScreenPointToRay((Vector3)Input.GetTouch(0).position);
		//a hit point is used to identify what we hit
		RaycastHit hit;
		// Only colliders on layer 14 within 100 units are tested.
		if (Physics.Raycast(ray, out hit, 100f, 1 << 14))
		{
			// Depends on the numeric names set in InitializePointFace; a name that is not a number
			// makes int.Parse throw.
			movingSphere = int.Parse(hit.transform.gameObject.name);
			return true;
		}	
		return false; //if nothings been hit, just return false
	}


	

	void moveSphereNumber(int i)
	{

		// Positions follow the finger only in Moved frames, converted at the same depth z used
		// when the spheres were spawned.
		if(Input.GetTouch(0).phase == TouchPhase.Moved)
		{

			Vector3 futur_position = current.ScreenToWorldPoint(new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, z));

			
			// An invalid target cancels the whole drag, so the user must touch the sphere again.
			if(!checkConsistency(movingSphere,futur_position))
			{
				movingSphere = -1;
				return;
			}

			
			listSphere[movingSphere].transform.position = futur_position;
			listPoint[movingSphere] = listSphere[movingSphere].transform.position;
		}
		
		//Released
		if(Input.GetTouch(0).phase == TouchPhase.Ended)
			movingSphere = -1;
	}
	
	


	bool checkConsistency(int i, Vector3 futur_position)
	{
		// First rule: a sphere may not move farther than max_limit from its spawn point.
		if(Vector3.Distance(originalPosition[i],futur_position) > max_limit ){
			return false;
		}
		// Second rule, for the ear pairs only: sphere 0 must stay at least distance_ear to the
		// right of sphere 1, and sphere 4 at least distance_ear to the left of sphere 3. Each side
		// of a pair is checked against the other's current position.
		switch(i){
			
		case 0:
			if(futur_position.x - listSphere[1].transform.position.x < distance_ear)
			{
				return false;
			}
			break;
		case 4:
			if(listSphere[3].transform.position.x - futur_position.x < distance_ear)
			{
				return false;
			}
			break;
			
		case 1:
			if(listSphere[0].transform.position.x - futur_position.x < distance_ear)
			{
				return false;	
			}
			break;
			
		case 3: 
			if(futur_position.x - listSphere[4].transform.position.x < distance_ear)
			{
				return false;		
			}
			break;
			
		default: break;
		}
		return true;
		
	}

	
void InitializePointFace()
	{

		//0-4point are for the ear 1. 

		//Initialize number of points. It is better in order to see is the point are cohrent. Only for ear.
		
		current.transform.Translate(Vector3.right * 5f);
		
		listSize = 12;
		listPoint = new Vector3[listSize];
		originalPosition = new Vector3[listSize];
		listSphere = new GameObject[listSize];
		
		// x is scaled from a 640-wide reference layout and y from a 960-high one; on a 640×960
		// screen both factors are 1.
		float x_factor = Screen.width / 720f;
		float y_factor = Screen.height / 960f;
		x_factor = Screen.width / 640f ;
		
		// Layout in pixels with y measured from the top, for example point 2 at (320, 200) on
		// 640×960. Points run right ear, top, left ear, then down the left side, chin and up the
		// right side, forming a closed loop.
		listPoint[0] = new Vector3(Screen.width - 82f * x_factor,454f * y_factor,z);
		listPoint[1] = new Vector3(Screen.width - 140f * x_factor,280f * y_factor,z);
		listPoint[2] = new Vector3(Screen.width / 2f,200f * y_factor,z);
		listPoint[3] = new Vector3(140f * x_factor,280f * y_factor,z);
		listPoint[4] = new Vector3(82f * x_factor,454f * y_factor,z);
		listPoint[5] = new Vector3(52f * x_factor,484f * y_factor,z);
		listPoint[6] = new Vector3(102f * x_factor,600f * y_factor,z);
		listPoint[7] = new Vector3(174f * x_factor, 750f * y_factor,z);
		listPoint[8] = new Vector3(Screen.width / 2f, 828f * y_factor,z);
		listPoint[9] = new Vector3(Screen.width - 174f * x_factor,750f * y_factor,z);
		listPoint[10] = new Vector3(Screen.width - 102f * x_factor,600f * y_factor,z);
		listPoint[11] = new Vector3(Screen.width - 52f * x_factor,484f * y_factor,z);
		
		// Screen Convert
		for(int a = 0; a < listSize; a++)
		{
			// Flips y to Unity's bottom-up screen space, so 200 becomes 760 on a 960-high screen,
			// then projects to world space at depth z.
			listPoint[a] = current.ScreenToWorldPoint(new Vector3(listPoint[a].x,Screen.height - listPoint[a].y,z));
			listSphere[a] = Instantiate(controlPoint,listPoint[a],Quaternion.identity) as GameObject;
			// Recorded before the rotation below, which changes orientation only.
			originalPosition[a] = listSphere[a].transform.position;
			listSphere[a].transform.Rotate(new Vector3(90f,180f,0));
			listSphere[a].name = a.ToString();
		}
		
		// Undoes the 5-unit shift made before the spawn loop, so the spheres were placed as seen
		// from a camera offset to the right.
		current.transform.Translate(-Vector3.right * 5f );
		
		
		//Distance initiale
		max_limit = 1.0f/1.5f * Vector3.Distance(originalPosition[6],originalPosition[7]);
		// At 640 pixels wide, points 0 and 1 start 58 pixels apart, so distance_ear is the world
		// length of 29 pixels at that depth.
		distance_ear = listSphere[0].transform.position.x - listSphere[1].transform.position.x;
		distance_ear /= 2;
		
		Debug.Log (max_limit);
		
	}
	
	Texture2D takeScreenShot()
	{
		
		// White PixelDetected
		bool isWhite_PixelDectected = false; 

		bool isWhite_PixelDectected_complete = false;
		
		// Top Left Corner
		Vector2 topLeft = new Vector2(Screen.width, Screen.height); 

		// Bottom Right Corner
		Vector2 bottomRight = new Vector2(0,0); 
		
		//Set Stencil
		Color stencil_color = new Color(0,0,0,0);

		//Get Current Pixel Color
		Color curr_pixel;
		
		// The spheres are hidden so they do not appear in the captured image.
		DeActivateRendering();
		
		//Render Lines First
	
			RenderTexture screenTex = new RenderTexture(Screen.width, Screen.height, 24);
			// The camera renders once into an offscreen target, and ReadPixels then copies from
			// whichever RenderTexture is active, so these steps must stay in this order.
			current.targetTexture = screenTex;
			
			Texture2D screen_image = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			
			current.Render();
			
			RenderTexture.active = screenTex;
			screen_image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height),0,0);


			// Scans column by column, bottom to top, treating each run of pure red pixels as a
			// crossing of the outline.
			for (int a = 0; a < Screen.width; a ++)
			{
				for (int b = 0; b < Screen.height; b ++ )
				{
					
					// Exact equality is used, so a red pixel blended by filtering or anti-aliasing
					// does not count as red.
					curr_pixel = screen_image.GetPixel (a, b);
					
					//Check to see if it's red
					if(curr_pixel == Color.red)
					{
						
						//Change Red to Stencil
						screen_image.SetPixel(a,b,stencil_color);
						
						//We will do a minor search to our other 3 stencil color
						for(; screen_image.GetPixel(a,b+1) == Color.red; b++ )
						{
							
							//Calculate Boundaries
							topLeft.x = topLeft.x > a ? a : topLeft.x;
							// Bounds are updated only while extending a red run upward, so they
							// track runs at least two pixels tall; topLeft holds the minimum x and
							// y, bottomRight the maximum.
							topLeft.y = topLeft.y > b ? b : topLeft.y;
							
							bottomRight.x = bottomRight.x < a ? a : bottomRight.x;
							bottomRight.y = bottomRight.y < b ? b : bottomRight.y;
							
							
							//Change Stencil Color
							screen_image.SetPixel(a,b+1,stencil_color);
						}


						
						// Each crossing flips between outside and inside, so the pixels between
						// two red runs are kept.
						isWhite_PixelDectected = !isWhite_PixelDectected;
						
					}
					else
					{
						if(isWhite_PixelDectected)
						{
							
						}
						else
						{
							// Pixels outside the outline become fully transparent.
							screen_image.SetPixel(a,b,stencil_color);
						}
						
						isWhite_PixelDectected_complete = false;
					}
					
				}
				
				
				// An odd number of crossings leaves the column inside; it is then cleared from the
				// top down until the first transparent pixel.
				if(isWhite_PixelDectected)
				{
					//If the process for some reason stops, do a downward search for minor bugs!
					isWhite_PixelDectected = false;
					for(int c = Screen.height - 1; screen_image.GetPixel (a, c) != stencil_color; c--)
					{
						screen_image.SetPixel (a, c, stencil_color);
					}
					
				}
				
				
				
			}
			
			
			// Restores on-screen rendering and the sphere visibility before the texture is
			// post-processed.
			current.targetTexture = null;
			ReActivateRendering();
		
		RenderTexture.active = null;
		Destroy (screenTex);
		screen_image.Apply ();
		//Make Fixed Size
		
		
		return finalResize (screen_image,topLeft,bottomRight);
		
	}
	
	/// Final Resize
	Texture2D finalResize(Texture2D screenShot, Vector2 tL, Vector2 bR)
	{
		Color stencil_color = new Color(0,0,0,0);

		int length;
		int extra_length;
		// The longer side of the bounding box sets the square size. For a 300×200 box, length is
		// 300 and extra_length is 50, which centres the 200 side.
		bool wide = bR.x - tL.x > bR.y - tL.y;
		if(wide)
		{
			length = (int)(bR.x - tL.x);
			extra_length = length-(int)(bR.y - tL.y);
			extra_length/= 2;
		}
		else
		{
			length = (int)(bR.y - tL.y); 
			extra_length = length-(int)(bR.x - tL.x);
			extra_length/= 2;
		}
		
		// Filled with transparent pixels first, so the padding around the shorter side stays
		// clear.
		Texture2D newTex = new Texture2D(length,length,TextureFormat.ARGB32, false);
		for(int a = 0; a < length; a++)
		{
			for(int b = 0; b < length; b++)
			{
				newTex.SetPixel(a, b, stencil_color);
			}
		}
		
		// The x coordinate is mirrored into the square, and the shorter side is centred by extra_length.
		for(int a = (int)tL.x; a < bR.x; a++)
		{
			for(int b = (int) tL.y; b < bR.y; b++ )
			{
				// With a 300-wide box, column tL.x maps to x = 300 and the last column to x = 1,
				// so the face is flipped horizontally.
				newTex.SetPixel(length - (a - (int) tL.x + (wide ? 0 : extra_length)), b - (int) tL.y + (wide ? extra_length : 0), screenShot.GetPixel(a, b));
			}
		}
		
		
		newTex.Apply();


		//Save Image
		
		Debug.Log("Saving picture at " + Application.persistentDataPath + "/face.png");
		byte[] bytes = newTex.EncodeToPNG();
		File.WriteAllBytes (Application.persistentDataPath + "/face.png", bytes);
		Destroy(screenShot);


		// Log a metrics event if this is the first time they have taken a picture/finished the first page
		if (PlayerPrefs.GetInt ("isTextureReady", 0) == 0) {
			// The flag is set before the metrics call, so the page unlock event fires only once
			// per stored preferences.
			PlayerPrefs.SetInt ("isTextureReady", 1);
			FlurryMetricsController metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
			metrics.PageUnlock("First Comic Page");
		}

		return newTex;
	}
	
	/// DeActivate Rendering
	void DeActivateRendering()
	{
		for(int a = 0; a < listSize; a++)
		{
			// Uses the legacy renderer property of each spawned sphere.
			listSphere[a].renderer.enabled = false;
		}
	}
	
	/// ReActivate Rendering
	void ReActivateRendering()
	{
		for(int a = 0; a < listSize; a++)
		{
			listSphere[a].renderer.enabled = true;
		}
	}
	
	/// C_5Points
	void Curve_5Points(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3, Vector2 P4)
	{
		
		// Reflecting P1 through P0 creates a phantom first point, so the curve starts at P0 with a
		// tangent pointing toward P1; AfterBegin does the same at P4. Together the calls draw the
		// four segments P0–P1 through P3–P4.
		Vector2 PreEnd = 2f*P0 - P1;
		InterpolatePoints(PreEnd,P0, P1, P2);
		InterpolatePoints(P0, P1, P2, P3);
		InterpolatePoints(P1, P2, P3, P4);
		
		Vector2 AfterBegin = 2f*P4 - P3;
		InterpolatePoints(P2, P3, P4, AfterBegin);
		
	}
	
	/// C_3PointsEars
	void Curve_3PointsEars(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3)
	{
		
		
		// Draws P0–P1 and P1–P2, with P2 as the control point before P0.
		InterpolatePoints(P2, P0, P1, P2);
		InterpolatePoints(P0, P1, P2, P3);
		
		
	}
	
	
	/// C_3PointsEar_Reversed
	void Curve_3PointsEars_Reversed(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3)
	{
		
		// Draws P1–P2 and P2–P3, with P1 as the control point after P3.
		InterpolatePoints(P0, P1, P2, P3);
		InterpolatePoints(P1, P2, P3, P1);
	}
	
	/// I_Points Function
	void InterpolatePoints(Vector2 P0, Vector2 P1, Vector2 P2, Vector2 P3)
	{
		// With curvePrecison 7, t nominally takes 1/7 through 6/7, giving P1 plus six interior
		// points per segment.
		float t_step = 1f/curvePrecison;
		float t = t_step;
		// Get initial xy-coordinate of the Catmull-Rom curve
		Vector2 oldpos = P1;
		
		lineRenderer.SetPosition(current_index, new Vector3(P1.x, P1.y, z));
		current_index++;
		
		while (t < 1f)
		{
			// The uniform Catmull-Rom formula between P1 and P2, with P0 and P3 shaping the
			// tangents.
			Vector2 newpos = 0.5f*((2f*P1)+(P2-P0)*t+(2f*P0-5f*P1+4f*P2-P3)*(t*t)+(-P0+3f*P1-3f*P2+P3)*(t*t*t));
			lineRenderer.SetPosition(current_index, new Vector3(newpos.x, newpos.y, z));
			current_index++;
			oldpos = newpos;
			t += t_step;
		}
		// P2 is written without advancing current_index, so the next segment's P1 overwrites it
		// and shared endpoints are not duplicated.
		Vector2 lastpos = P2;
		lineRenderer.SetPosition(current_index, new Vector3(lastpos.x, lastpos.y, z));
		
	}
	
	/// DrawLines
	void OnRenderObject()
	{
		
		// Called after the camera renders, so the LineRenderer is rebuilt every frame from the
		// current listPoint.
		if(isEarActivated)
		{
			
			drawEars();
		}
		else
		{
			drawSimple();
		}
		
		
	}
	
	void drawEars()
	{
		// Twelve segments in order: 0 through 4, 4 to 6, 6 through 10, then 10 to 11 to 0, which
		// closes the loop.
		current_index = 0;
		Curve_5Points(new Vector2(listPoint[0].x,listPoint[0].y),new Vector2(listPoint[1].x,listPoint[1].y),new Vector2(listPoint[2].x,listPoint[2].y),new Vector2(listPoint[3].x,listPoint[3].y),new Vector2(listPoint[4].x,listPoint[4].y));
		Curve_3PointsEars(new Vector2(listPoint[4].x,listPoint[4].y),new Vector2(listPoint[5].x,listPoint[5].y),new Vector2(listPoint[6].x,listPoint[6].y),new Vector2(listPoint[7].x,listPoint[7].y));
		Curve_5Points(new Vector2(listPoint[6].x,listPoint[6].y),new Vector2(listPoint[7].x,listPoint[7].y),new Vector2(listPoint[8].x,listPoint[8].y),new Vector2(listPoint[9].x,listPoint[9].y),new Vector2(listPoint[10].x,listPoint[10].y));
		Curve_3PointsEars_Reversed(new Vector2(listPoint[9].x,listPoint[9].y),new Vector2(listPoint[10].x,listPoint[10].y),new Vector2(listPoint[11].x,listPoint[11].y),new Vector2(listPoint[0].x,listPoint[0].y));
	}
	
	void drawSimple()
	{
		// current_index restarts at 0 every frame, as in drawEars.
		current_index = 0;
		for(int a = 0; a < listSize ;a++)
		{
			//Used to modulo
			int a1 = a;
			// The modulo wraps the indices, so the segment from point a+1 to a+2 closes the loop
			// at 11–0 and uses points 0 and 1 as tangent controls at the end.
			int a2 = (a+1)%listSize;
			int a3 = (a+2)%listSize;
			int a4 = (a+3)%listSize;
			
			InterpolatePoints(new Vector2(listPoint[a1].x,listPoint[a1].y),new Vector2(listPoint[a2].x,listPoint[a2].y),new Vector2(listPoint[a3].x,listPoint[a3].y),new Vector2(listPoint[a4].x,listPoint[a4].y));
		}
		
	}
	
	///DrawLinesWithThickness
	void DrawLineWithThickness(Vector2 P1, Vector2 P2)
	{
		
		
		// Draws five red lines whose endpoints are scaled about the world origin, not offset. With
		// distance 0.01 the factors are 1.02, 1.01, 1, 0.99 and 0.98.
		GL.PushMatrix();
		pointColor.SetPass(0);
		
		GL.Begin(GL.LINES);
		
		GL.Color(Color.red);
		GL.Vertex3(P1.x * (1+ 2*distance),P1.y * (1+ 2*distance), z);
		GL.Vertex3(P2.x  * (1+ 2*distance),P2.y  * (1+ 2*distance), z);
		
		GL.Vertex3(P1.x* (1+ distance),P1.y * (1+ distance), z);
		GL.Vertex3(P2.x* (1+ distance),P2.y* (1+ distance), z);
		
		GL.Vertex3(P1.x,P1.y, z);
		GL.Vertex3(P2.x,P2.y, z);
		


		GL.Vertex3(P1.x* (1 - distance),P1.y * (1 - 1*distance), z);
		GL.Vertex3(P2.x* (1 - distance),P2.y* (1 - 1*distance), z);
		
		GL.Vertex3(P1.x * (1 - 2*distance),P1.y * (1 - 2*distance), z);
		GL.Vertex3(P2.x  * (1 - 2*distance),P2.y  * (1 - 2*distance), z);
		
		GL.End();
		GL.PopMatrix();
		
	}
	


}

/*
 * Plays a sprite-sheet animation on a quad that keeps facing the main camera. Start builds a
 * particle material from the atlas. UpdateSprite then sets the current frame's UVs and reschedules
 * itself every 1/framesPerSecond seconds, looping or destroying the object after the last frame.
 */
using UnityEngine;

public class animateparticle : MonoBehaviour
{
	public int frameWidth;
	public int frameHeight;
	public int columns;
	public int fCount;
	public Texture2D spriteAtlas;
	public bool oneShoot=true;
	public float framesPerSecond;

	Mesh mesh;
	Texture2D texture;

	private float nextFrame;
	private float timeBetweenFrames;
	private int currentFrame;
	
	void Start()
	{
		renderer.material = new Material (Shader.Find("Mobile/Particles/Alpha Blended"));
		renderer.material.mainTexture = spriteAtlas;
		mesh = GetComponent<MeshFilter> ().mesh;

		
		texture = (Texture2D)renderer.material.mainTexture;
		// For example, 20 frames per second gives 0.05 seconds between UpdateSprite calls.
		timeBetweenFrames = (1.0f) / framesPerSecond;
		UpdateSprite();
	}

	void UpdateSprite()
	{
		Vector2[] uv = new Vector2[4];

		// This runs at frame 0, so the clip replays on each loop.
		if(audio && currentFrame==0 && audio.clip)
		{
			audio.Play();
		}

		// Frames run row by row: with 4 columns, frame 6 is column 2, row 1.
		int texX = currentFrame % columns;
		int texY = currentFrame / columns;
		
		Vector2 start;
		start.x =  frameWidth*texX;
		start.y =  frameHeight*texY;
		Vector2 end;
		end.x = frameWidth*(texX+1);
		end.y = frameHeight*(texY+1);

		// Rows count from the atlas top, so v is taken from the height to match UVs, which count
		// from the bottom.
		uv[2] = new Vector2 (start.x / texture.width, (renderer.material.mainTexture.height - start.y) / texture.height);
		uv[1] = new Vector2 (end.x / texture.width, (renderer.material.mainTexture.height - start.y) / texture.height);
		uv[3] = new Vector2 (end.x / texture.width, (renderer.material.mainTexture.height - end.y) / texture.height);
		uv[0] = new Vector2 (start.x / texture.width, (renderer.material.mainTexture.height - end.y) / texture.height);
		
		mesh.uv = uv;

		currentFrame++;
		if(currentFrame>=fCount)
		{
			if(oneShoot)
			{
				Destroy(gameObject);
				return;
			}

			currentFrame = 0;
		}
		Invoke("UpdateSprite",timeBetweenFrames);
	}

	void Update()
	{
		if(Camera.main)
		{
			transform.LookAt(Camera.main.transform);
		}
	}
}

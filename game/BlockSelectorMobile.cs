/*
 * Touch controls for the block cursor on Android and iPhone; Start disables the component on every
 * other platform. SelectBlock casts a ray from the camera through a single touch, either once the
 * touch has been held still for 0.3 s or when a tap that never moved is released. Touches over the
 * on-screen buttons, joystick and filter areas are ignored. ClickBlock then breaks a block when
 * the hand is empty, or places a block or casts magic when a block is equipped.
 */
using UnityEngine;

public class BlockSelectorMobile : BlockSelector {
	public GUITexture xButton;
	public GUITexture yButton;
	public GUITexture invFilter;
	public GUITexture jumpButton;
	public GUITexture rightJoystick;
	public GUITexture rayFilter;
	public new Camera camera;
	
	private float selectorTimer = 0.3f;
	private bool canPlace = true;
	private bool inventoryCheck = true;
	
	protected override void SelectBlock() {
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				canPlace = true;
			}
			// Any drag cancels tap placement. If no cursor is shown yet, the hold timer restarts,
			// so aiming waits for the finger to rest again.
			if (touch.phase == TouchPhase.Moved) {
				canPlace = false;
				if (renderer.enabled == false) {
					selectorTimer = 0.3f;
				}
				return;
			}
			// Touches on the on-screen controls return before any ray cast, which leaves the
			// current selection as it is.
			if (xButton.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			if (yButton.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			if (jumpButton.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			if (invFilter.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			if (rayFilter.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			if (rightJoystick.HitTest(new Vector3(touch.position.x, touch.position.y)))
				return;
			
			if (touch.phase == TouchPhase.Stationary) {
				selectorTimer -= Time.deltaTime;
				if (selectorTimer <= 0f) {
					selectorTimer = 0f;
					Vector3 pos = playerCamera.position;
					// The ray runs from the player camera towards the touch point projected onto
					// the near clip plane.
					Vector3 near = camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, camera.nearClipPlane));
					Vector3 dir = near - pos;
					HitBlocks(pos, dir);
				}
				return;
			}
			
			// A tap released after a drag, or released while inventoryCheck is false, falls
			// through and hides the selector.
			if (touch.phase == TouchPhase.Ended && inventoryCheck && canPlace) {
				Vector3 pos = playerCamera.position;
				Vector3 near = camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, camera.nearClipPlane));
				Vector3 dir = near - pos;
				HitBlocks(pos, dir);
				selectorTimer = 0.3f;
				return;
			}
			
			if (touch.phase == TouchPhase.Canceled) {
				renderer.enabled = false;
				selectorTimer = 0.3f;
				return;
			}
		}
		// This is reached with zero touches, with several touches, or with an unhandled touch
		// phase, so the cursor hides.
		renderer.enabled = false;
	}
	
	protected override void ClickBlock() {
		if(EquippedBlockType() == Blocksters.Terrain.chunk.BlockTypes.None) {
			if (Input.touchCount == 1) {
				// Breaking continues only while exactly one touch is down. When the touch count
				// changes, any break progress is reset.
				if (Input.GetMouseButton(0) && renderer.enabled == true && magicMode == false) {
					BreakBlock();
				}
			} else if (breaking) {
				UnbreakBlock();
			}
			return;
		} else {
			if(Input.touchCount == 1) {
				Touch touch = Input.GetTouch(0);
				// Only touches whose last update came less than 0.1 s ago act. PlaceBlock's own
				// cooldown still limits placements to one per 0.5 s.
				if(Input.GetTouch(0).deltaTime < 0.1) {
					if(touch.phase == TouchPhase.Stationary) {
						if(renderer.enabled == true) {
							if(magicMode == false)
								PlaceBlock();
							if(magicMode == true)
								DoMagic();
						}
					}
					if(touch.phase == TouchPhase.Ended) {
						if(renderer.enabled == true) {
							if(magicMode == false)
								PlaceBlock();
							if(magicMode == true)
								DoMagic();
						}
					}
				}
			}
			return;
		}
	}
	
	/// <summary>
	/// inventoryCheck gates the ray cast that SelectBlock performs when a tap is released.
	/// </summary>
	void Check(bool isActive) {
		inventoryCheck = isActive;
	}
	
	void Start() {
		if (Application.platform != RuntimePlatform.Android &&
			Application.platform != RuntimePlatform.IPhonePlayer) {
			enabled = false;
		}
	}
}

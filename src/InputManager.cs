/*
 * Turns a swipe of the first touch into a single player step in one of eight grid directions.
 * HandleTouch runs each LateUpdate and tracks the touch phase. On the first large enough move, it
 * matches the swipe against up, down, left, right and the diagonals and calls
 * PlayerController.MovePlayer. Mouse input only records whether the left button is held. Touch
 * input is ignored while a UI control is selected, and mouse input is ignored while the pointer is
 * over the UI.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour {

    private bool m_Moved = false;
    private float m_TouchHoldTimer = 0;
    private const float TOUCH_HOLD_TIME_LIMIT = 0.2f;

    private Vector2 m_MoveDirection = Vector3.zero;
    /// <summary>
    /// This value is compared with the squared frame delta, so a move needs more than about 4.5
    /// pixels (the square root of 20) in one frame.
    /// </summary>
    private const float TOUCH_SENSIBILITY = 20f;
	
	private PlayerController player;
	
	bool usingRangeItem;
	bool throwingItem;

	void Awake()
	{
		player = GetComponent<PlayerController>();	
	}
	
    void LateUpdate()
    {
        
        HandleTouch();

		HandleMouse();

    }

	bool mouseDown;

	void HandleMouse()
	{
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
				mouseDown = false;
				Debug.Log("UP");

		}


		if (mouseDown)
		{
		
		}
	}

	void HandleTouch()
	{
		if (Input.touchCount > 0)
		{

			Touch touch = Input.touches[0];

			//Handle if touch on UI elem
			if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
			{
				return;
			}

			switch(touch.phase)
			{
				case TouchPhase.Began:

					m_Moved = false;
					m_MoveDirection = Vector3.zero;
					m_TouchHoldTimer = 0;
					
					break;
				case TouchPhase.Canceled:
					
					m_Moved = false;
					m_MoveDirection = Vector3.zero;
					
					break;
				case TouchPhase.Stationary:
					// Resetting here lets a swipe that pauses and then moves again trigger a
					// second step.
					m_Moved = false;
					m_TouchHoldTimer += Time.deltaTime;
						
					break;
				case TouchPhase.Moved:

					
					
					m_TouchHoldTimer = 0;

					// Only the first qualifying move of a swipe steps the player; later frames are
					// ignored until the touch rests, is canceled or begins again.
					if (!m_Moved)
					{
						if (touch.deltaPosition.sqrMagnitude > TOUCH_SENSIBILITY)
						{
								m_Moved = true;

								m_MoveDirection = Input.touches[0].deltaPosition;
								m_MoveDirection.Normalize();
								
								if (m_MoveDirection.sqrMagnitude > 0.1f)
								{
									
									// Straight directions are tested first and need an angle under
									// about 25 degrees (cos = 0.906). The diagonal vectors have
									// length √2, so the same threshold accepts angles up to about
									// 50 degrees. For example, a swipe 30 degrees above right
									// gives a dot of 0.866 with Right but 1.366 with UpRight, so
									// Move(1,1) is called.
									if (Vector2.Dot(m_MoveDirection, CardinalDirections.Up) > 0.906f)
									{
										Move (0,1);

										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.Down) > 0.906f)
									{

										Move (0,-1);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.Left) > 0.906f)
									{
										Move (-1,0);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.Right) > 0.906f)
									{
										Move (1,0);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.UpRight) > 0.906f)
									{
										Move (1,1);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.UpLeft) > 0.906f)
									{
										Move (-1,1);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.DownLeft) > 0.906f)
									{
										Move (-1,-1);
										return;
									}
									else if (Vector2.Dot(m_MoveDirection, CardinalDirections.DownRight) > 0.906f)
									{
										Move (1,-1);
										return;
									}
									
								}
							}
						}
				
					break;
			}
		
		}
	}
	
	void HandleNodeAction(Node obj, int x, int y)
	{

		
	}

	void Move(int x, int y)
	{
		player.MovePlayer(x,y);
	}

   public enum Swipe
    {
        None,
        Up,
        Down,
        Left,
        Right,
        UpRight,
        UpLeft,
        DownRight,
        DownLeft
    }

    private class CardinalDirections
    {
        public static readonly Vector2 Up = new Vector2(0, 1);
        public static readonly Vector2 Down = new Vector2(0, -1);
        public static readonly Vector2 Right = new Vector2(1, 0);
        public static readonly Vector2 Left = new Vector2(-1, 0);
        public static readonly Vector2 UpRight = new Vector2(1, 1);
        public static readonly Vector2 UpLeft = new Vector2(-1, 1);
        public static readonly Vector2 DownRight = new Vector2(1, -1);
        public static readonly Vector2 DownLeft = new Vector2(-1, -1);
    }




}

/*
 * Moves a grid-walking character from cell to cell on the map and turns player input into a turn
 * relative to its current heading. Keyboard keys and mouse swipes go through wishMove, which
 * stores an absolute wished direction. On each arrival, Update calls getNextPoint. That method
 * tries the wish first, then the current heading, then a swapped heading, then an inverted one.
 * The static instance and speed are reset in Awake, and boom ends play and shrinks the object.
 */
using System.Collections;
using Algorithms;
using UnityEngine;

public class pacmah : MonoBehaviour
{
	/// <summary>
	/// Cell occupied before the current target; getNextPoint updates it each time it picks a new
	/// target.
	/// </summary>
	public Point ExPoint
	{
		get
		{
			return this._expoint;
		}
	}

	public static float speed = 30f;
	private Animator animator;
	public bool playing;
	public Point point;
	private Point direction;
	private Vector3 dest = Vector3.zero;
	public static pacmah instance;
	private Point _expoint;
	private Point wishPoint = Point.Zero;
	private Vector3 mousePos = Vector3.zero;
	private Vector3 exPoint = Vector3.zero;
	private float downscale = -1f;
	private float distance;
	private float lastMoveBack;

	private void Awake()
	{
		pacmah.speed = 30f;
		this.animator = base.GetComponentInChildren<Animator>();
		pacmah.instance = this;
	}

	private void Start()
	{
		this.direction = new Point(0, 1);
		this.point = map.WorldToPoint(base.transform.position);
		this._expoint = this.point;
		// Movement starts one second later, when lateFind sets playing and picks the first target.
		base.StartCoroutine(this.lateFind());
	}

	private IEnumerator lateFind()
	{
		yield return new WaitForSeconds(1f);
		this.playing = true;
		this.getNextPoint(false);
	}

	private void Update()
	{
		if (this.playing)
		{
			if (this.lastMoveBack > 0f)
			{
				this.lastMoveBack -= Time.deltaTime;
			}
			// Left and right use GetKey, so a held key re-issues the wish every frame; down and
			// space fire once per press.
			if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
			{
				this.moveLeft();
			}
			else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
			{
				this.moveRight();
			}
			else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
			{
				this.moveBack();
			}
			else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.End))
			{
				this.Tap();
			}
			if (Input.GetMouseButtonDown(0))
			{
				// A zero mousePos means no swipe anchor is set yet.
				if (this.mousePos == Vector3.zero)
				{
					this.mousePos = Input.mousePosition;
				}
				this.distance = 0f;
			}
			if (Input.GetMouseButtonUp(0))
			{
				this.distance = 0f;
				this.mousePos = Vector3.zero;
			}
			if (Input.GetMouseButton(0))
			{
				float dx = Input.mousePosition.x - this.mousePos.x;
				float dy = Input.mousePosition.y - this.mousePos.y;
				float absX = (dx >= 0f) ? dx : (-dx);
				float absY = (dy >= 0f) ? dy : (-dy);
				// A swipe counts once the Manhattan distance passes 25 pixels, for example dx=30
				// and dy=-10 gives 40. The anchor then moves to the cursor, so one long drag can
				// fire several moves.
				if (absX + absY > 25f)
				{
					this.distance = 45f;
					this.mousePos = Input.mousePosition;
					if (absX > absY)
					{
						if (dx > 0f)
						{
							this.moveRight();
						}
						else
						{
							this.moveLeft();
						}
					}
					else if (dy < 0f)
					{
						this.moveBack();
					}
					else
					{
						this.boost();
					}
				}
			}
			// Speed is in world units per second. Within a squared distance of 0.1, the object
			// snaps to dest and picks the next cell.
			base.transform.position = Vector3.MoveTowards(base.transform.position, this.dest, Time.deltaTime * pacmah.speed);
			if (Vector3.SqrMagnitude(base.transform.position - this.dest) < 0.1f)
			{
				base.transform.position = this.dest;
				this.exPoint = this.dest;
				Player.step();
				this.getNextPoint(false);
				this.wishPoint = Point.Zero;
			}
		}
		else if (this.downscale > 0f)
		{
			this.downscale -= Time.deltaTime;
			base.transform.localScale = Vector3.one * this.downscale;
		}
	}

	private void boost()
	{
	}

	public void Tap()
	{
		Player.instance.placeHave();
	}

	private void moveBack()
	{
		// lastMoveBack is a one-second cooldown counted down in Update.
		if (this.lastMoveBack <= 0f)
		{
			this.lastMoveBack = 1f;
			this.wishMove(0, -1);
		}
	}

	private void moveRight()
	{
		this.wishMove(1, 0);
	}

	private void moveLeft()
	{
		this.wishMove(-1, 0);
	}

	private void wishMove(int pX, int pY)
	{
		this.wishPoint.X = 0;
		this.wishPoint.Y = 0;
		if (pY == -1)
		{
			this.wishPoint.X = -this.direction.X;
			this.wishPoint.Y = -this.direction.Y;
		}
		else if (pX != 0)
		{
			// Turns sideways from the heading. For example, heading (0,1) with pX=-1 gives
			// wishPoint (-1,0).
			if (this.direction.X != 0)
			{
				this.wishPoint.Y = this.direction.X;
			}
			else
			{
				this.wishPoint.X = -this.direction.Y;
			}
			if (pX > 0)
			{
				this.wishPoint.inverse();
			}
		}
		if (this.wishPoint.Empty && Vector3.SqrMagnitude(base.transform.position - this.exPoint) < 60f)
		{
			this.getNextPoint(true);
		}
	}

	private void getNextPoint(bool onlyWish = false)
	{
		// The current cell is handed to map.catchDrop before any new target is chosen.
		map.catchDrop(this.point);
		Point nextPoint = Point.Zero;
		if (!this.wishPoint.Empty)
		{
			nextPoint = map.getPoint(this.point, this.wishPoint);
			// For a mid-move wish, the wish is also tried from the cell one step behind the
			// heading.
			if (nextPoint.Empty && onlyWish)
			{
				nextPoint = map.getPoint(this.point - this.direction, this.wishPoint);
			}
			if (!nextPoint.Empty)
			{
				this.direction = this.wishPoint;
			}
			else if (onlyWish)
			{
				// A mid-move wish that fits nowhere leaves the direction and target unchanged.
				return;
			}
		}
		if (nextPoint.Empty)
		{
			nextPoint = map.getPoint(this.point, this.direction);
		}
		if (nextPoint.Empty)
		{
			this.direction.swap();
			nextPoint = map.getPoint(this.point, this.direction);
			if (nextPoint.Empty)
			{
				this.direction.inverse();
				nextPoint = map.getPoint(this.point, this.direction);
			}
		}
		if (this.playing)
		{
			this._expoint = this.point;
			this.point = nextPoint;
			this.dest = map.pointToWorld(nextPoint);
			base.transform.LookAt(this.dest);
			base.transform.Rotate(0f, 180f, 0f);
		}
	}

	public void boom()
	{
		if (this.playing)
		{
			this.playing = false;
			// Update then shrinks the scale from 1.5 toward zero over about 1.5 seconds.
			this.downscale = 1.5f;
			base.transform.position = this.dest;
			Player.Explose(base.transform.position);
		}
	}
}

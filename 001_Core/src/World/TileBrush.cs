/*
 * Picks which shape prefab a map tile shows from its eight neighbours and swaps the visible child
 * to match. UpdateTile records which surrounding cells hold a brush with the same name and maps
 * the pattern to one shape method. Each shape method returns false when State already matches;
 * otherwise it calls FlipView and, for rotated forms, sets the new view's localRotation. FlipView
 * owns the single child view, destroying the old instance before creating the next.
 */
using UnityEngine;

namespace World
{
    public class TileBrush : MonoBehaviour {
        /// <summary>
        /// Only neighbours for which map.GetTileBrush returns non-null under this name count as
        /// connected.
        /// </summary>
        public string m_name;

        /// <summary>
        /// Shape prefabs; the shape methods pass one to FlipView, which instantiates it as the
        /// visible child.
        /// </summary>
        public Transform m_hole;
        public Transform m_straight;
        public Transform m_cross;
        public Transform m_crossT;
        public Transform m_fill;
        public Transform m_end;
        public Transform m_turn;

        /// <summary>
        /// Set only by FlipView; each shape method compares against it to skip rebuilding an
        /// unchanged tile.
        /// </summary>
        public ETileState State { get; private set; }

        public string[] Neighbors;

        /// <summary>
        /// Returns true only when the displayed shape changed and a new view was built.
        /// </summary>
        public bool UpdateTile(int x, int y, Map map) {
		    // Index [1+dx, 1+dy] holds whether cell (x+dx, y+dy) matches; [1,1] is the tile itself
		    // and stays false.
		    bool[,] neighbors = new bool [3, 3];
		    neighbors [2, 2] = map.GetTileBrush (x + 1, y + 1, m_name) != null;
		    neighbors [1, 2] = map.GetTileBrush (x + 0, y + 1, m_name) != null;
		    neighbors [2, 1] = map.GetTileBrush (x + 1, y + 0, m_name) != null;
		    neighbors [0, 0] = map.GetTileBrush (x - 1, y - 1, m_name) != null;
		    neighbors [1, 0] = map.GetTileBrush (x + 0, y - 1, m_name) != null;
		    neighbors [0, 1] = map.GetTileBrush (x - 1, y + 0, m_name) != null;
		    neighbors [2, 0] = map.GetTileBrush (x + 1, y - 1, m_name) != null;
		    neighbors [0, 2] = map.GetTileBrush (x - 1, y + 1, m_name) != null;

		    // Tests use the orthogonal flags [1,2] (y+1), [2,1] (x+1), [1,0] (y-1) and [0,1]
		    // (x-1). Each of their 16 combinations reaches one shape, and the diagonal flags only
		    // matter when all four are set.
		    if (!neighbors [1, 2] && !neighbors [2, 1] && !neighbors [1, 0] && !neighbors [0, 1]) {
			    return Hole ();
		    }

		    // One neighbour gives an End named for its side; two opposite give Straight; two
		    // adjacent give Turn; three give a CrossT named for the side opposite the missing
		    // neighbour.
		    if (neighbors [1, 2] && !neighbors [2, 1] && !neighbors [1, 0] && !neighbors [0, 1]) {
			    return EndUp ();
		    }

		    if (!neighbors [1, 2] && !neighbors [2, 1] && neighbors [1, 0] && !neighbors [0, 1]) {
			    return EndDown ();
		    }

		    if (neighbors [1, 2] && !neighbors [2, 1] && neighbors [1, 0] && !neighbors [0, 1]) {
			    return StraightUp ();
		    }

		    if (!neighbors [1, 2] && neighbors [2, 1] && !neighbors [1, 0] && !neighbors [0, 1]) {
			    return EndRight ();
		    }

		    if (!neighbors [1, 2] && !neighbors [2, 1] && !neighbors [1, 0] && neighbors [0, 1]) {
			    return EndLeft ();
		    }

		    if (!neighbors [1, 2] && neighbors [2, 1] && !neighbors [1, 0] && neighbors [0, 1]) {
			    return StraightLeft ();
		    }

		    // Cross needs all four orthogonal neighbours and no diagonal ones. For example, all
		    // four plus (x+1, y+1) skips Cross and every T and Turn test, then ends on Fill.
		    if (!neighbors [2, 2] && neighbors [1, 2] && neighbors [2, 1] && !neighbors [0, 0] && neighbors [1, 0] && neighbors [0, 1] && !neighbors [2, 0] && !neighbors [0, 2]) {
			    return Cross ();
		    }

		    if (!neighbors [2, 2] && neighbors [1, 2] && neighbors [2, 1] && !neighbors [0, 0] && neighbors [1, 0] && neighbors [0, 1] && !neighbors [2, 0] && !neighbors [0, 2]) {
			    return Cross ();
		    }

		    if (neighbors [1, 2] && neighbors [2, 1] && !neighbors [1, 0] && neighbors [0, 1]) {
			    return CrossTUp ();
		    }

		    if (!neighbors [1, 2] && neighbors [2, 1] && neighbors [1, 0] && neighbors [0, 1]) {
			    return CrossTDown ();
		    }

		    if (neighbors [1, 2] && !neighbors [2, 1] && neighbors [1, 0] && neighbors [0, 1]) {
			    return CrossTLeft ();
		    }

		    if (neighbors [1, 2] && neighbors [2, 1] && neighbors [1, 0] && !neighbors [0, 1]) {
			    return CrossTRight ();
		    }

		    if (!neighbors [1, 2] && neighbors [2, 1] && neighbors [1, 0] && !neighbors [0, 1]) {
			    return TurnRight ();
		    }

		    if (!neighbors [1, 2] && !neighbors [2, 1] && neighbors [1, 0] && neighbors [0, 1]) {
			    return TurnLeft ();
		    }

		    if (neighbors [1, 2] && neighbors [2, 1] && !neighbors [1, 0] && !neighbors [0, 1]) {
			    return TurnUp ();
		    }

		    if (neighbors [1, 2] && !neighbors [2, 1] && !neighbors [1, 0] && neighbors [0, 1]) {
			    return TurnDown ();
		    }

		    if (neighbors [2, 2] && neighbors [1, 2] && neighbors [2, 1] && neighbors [0, 0] && neighbors [1, 0] && neighbors [0, 1] && neighbors [2, 0] && neighbors [0, 2]) {
			    return Fill ();
		    }

		    // Only the all-four-orthogonal case with at least one diagonal neighbour reaches here.
		    return Fill ();
	    }

	    private bool Fill() {
		    if (State == ETileState.FILL)
			    return false;
		    FlipView (m_fill, ETileState.FILL);
		    return true;
	    }

	    private bool TurnDown() {
		    if (State == ETileState.TURN_DOWN)
			    return false;
		    FlipView (m_turn, ETileState.TURN_DOWN);
		    // The rotation must follow FlipView, which replaces m_currView; setting it earlier
		    // would rotate the instance that is about to be destroyed.
		    m_currView.localRotation = Quaternion.Euler(0f,90f,0f);
		    return true;
	    }

	    private bool TurnUp() {
		    if (State == ETileState.TURN_UP)
			    return false;
		    FlipView (m_turn, ETileState.TURN_UP);
		    m_currView.localRotation = Quaternion.Euler(0f,180f,0f);
		    return true;
	    }

	    private bool TurnLeft() {
		    if (State == ETileState.TURN_LEFT)
			    return false;
		    // No rotation here, so TurnLeft shows the prefab as authored; the other Turn states
		    // rotate from that by 90, 180 or -90 degrees about Y.
		    FlipView (m_turn, ETileState.TURN_LEFT);
		    return true;
	    }

	    private bool TurnRight() {
		    if (State == ETileState.TURN_RIGHT)
			    return false;
		    FlipView (m_turn, ETileState.TURN_RIGHT);
		    m_currView.localRotation = Quaternion.Euler(0f,-90f,0f);
		    return true;
	    }

	    private bool CrossTRight() {
		    if (State == ETileState.CROSS_T_RIGHT)
			    return false;
		    FlipView (m_crossT, ETileState.CROSS_T_RIGHT);
		    m_currView.localRotation = Quaternion.Euler(0f,-90f,0f);
		    return true;
	    }

	    private bool CrossTLeft() {
		    if (State == ETileState.CROSS_T_LEFT)
			    return false;
		    FlipView (m_crossT, ETileState.CROSS_T_LEFT);
		    m_currView.localRotation = Quaternion.Euler(0f,90f,0f);
		    return true;
	    }

	    private bool CrossTDown() {
		    if (State == ETileState.CROSS_T_DOWN)
			    return false;
		    FlipView (m_crossT, ETileState.CROSS_T_DOWN);
		    // Like TurnLeft, CrossTDown keeps the prefab's own orientation.
		    return true;
	    }

	    private bool CrossTUp() {
		    if (State == ETileState.CROSS_T_UP)
			    return false;
		    FlipView (m_crossT, ETileState.CROSS_T_UP);
		    m_currView.localRotation = Quaternion.Euler(0f,180f,0f);
		    return true;
	    }

	    private bool Cross() {
		    if (State == ETileState.CROSS)
			    return false;
		    FlipView (m_cross, ETileState.CROSS);
		    return true;
	    }

	    private bool EndRight() {
		    if (State == ETileState.END_RIGHT)
			    return false;
		    FlipView (m_end, ETileState.END_RIGHT);
		    m_currView.localRotation = Quaternion.Euler(0f,180f,0f);
		    return true;
	    }

	    private bool EndLeft() {
		    if (State == ETileState.END_LEFT)
			    return false;
		    FlipView (m_end, ETileState.END_LEFT);
		    // EndLeft keeps the prefab's orientation; the other End states rotate from it.
		    return true;
	    }

	    private bool Hole() {
		    if (State == ETileState.HOLE)
			    return false;
		    FlipView (m_hole, ETileState.HOLE);
		    return true;
	    }

	    private bool EndUp() {
		    if (State == ETileState.END_UP)
			    return false;
		    FlipView (m_end, ETileState.END_UP);
		    m_currView.localRotation = Quaternion.Euler(0f,90f,0f);
		    return true;
	    }

	    private bool EndDown() {
		    if (State == ETileState.END_DOWN)
			    return false;
		    FlipView (m_end, ETileState.END_DOWN);
		    m_currView.localRotation = Quaternion.Euler(0f,-90f,0f);
		    return true;
	    }

	    private bool StraightUp() {
		    if (State == ETileState.STRAIGHT_UP)
			    return false;
		    FlipView (m_straight, ETileState.STRAIGHT_UP);
		    m_currView.localRotation = Quaternion.Euler(0f,90f,0f);
		    return true;
	    }

	    private bool StraightLeft() {
		    if (State == ETileState.STRAIGHT_LEFT)
			    return false;
		    FlipView (m_straight, ETileState.STRAIGHT_LEFT);
		    // Reset explicitly to zero, so StraightLeft is the unrotated straight piece.
		    m_currView.localRotation = Quaternion.Euler(0f,0f,0f);
		    return true;
	    }

        /// <summary>
        /// Records the state, replaces the child view and places it at this tile's position.
        /// TileBrushEx overrides this to substitute a random variant prefab.
        /// </summary>
        protected virtual void FlipView(Transform pref, ETileState state) {
		    State = state;
		    if (m_currView != null) {
			    // DestroyImmediate removes the old child at once, so only one view exists even if
			    // several flips happen in one frame.
			    DestroyImmediate (m_currView.gameObject);
		    }
		    m_currView = Instantiate(pref);
		    // After parenting, the instance keeps the prefab's world rotation unless the calling
		    // shape method then sets localRotation.
		    m_currView.parent = transform;
		    m_currView.position = transform.position;
	    }

        void Start () {
	    }

	    /// <summary>
	    /// Currently shown child; null until the first FlipView.
	    /// </summary>
	    private Transform m_currView;
    }
}

/*
 * Slides eight compass labels sideways to follow the player's yaw, on a strip where 180 degrees
 * spans 32 units. A full turn is therefore 64 units, with cardinals 16 apart and diagonals 8 from
 * their neighbours. Each frame every label is placed relative to the centre taken from N's
 * starting x, using a yaw between 0 and 360.
 */
using UnityEngine;

public class Compass : MonoBehaviour {
    private Transform North;
    private Transform South;
    private Transform East;
    private Transform West;
    private Transform NorthEast;
    private Transform NorthWest;
    private Transform SouthWest;
    private Transform SouthEast;
    private float middlePos;

    private void Awake () {
        North = transform.Find ("N");
        South = transform.Find ("S");
        East = transform.Find ("E");
        West = transform.Find ("W");
        NorthWest = transform.Find ("NW");
        NorthEast = transform.Find ("NE");
        SouthWest = transform.Find ("SW");
        SouthEast = transform.Find ("SE");
        // Read once, so N's position in the prefab defines the strip's centre.
        middlePos = North.localPosition.x;
    }

    void Update () {
        float pcAngle = Player.main.transform.eulerAngles.y;

        Vector3 northPos = North.transform.localPosition;
        Vector3 southPos = South.transform.localPosition;
        Vector3 westPos = West.transform.localPosition;
        Vector3 eastPos = East.transform.localPosition;

        Vector3 northWestPos = NorthWest.transform.localPosition;
        Vector3 southWestPos = SouthWest.transform.localPosition;
        Vector3 northEastPos = NorthEast.transform.localPosition;
        Vector3 southEastPos = SouthEast.transform.localPosition;

        if (pcAngle <= 180) {
            // Facing 90 degrees gives offset 16, so N sits 16 to the right.
            float offsetAngle = ((180 - pcAngle) / 180) * 32;
            northPos.x = middlePos + offsetAngle;
            southPos.x = northPos.x - 32;
            westPos.x = northPos.x - 16;

            northEastPos.x = middlePos + offsetAngle + 8;
            northWestPos.x = middlePos + offsetAngle - 8;
            southEastPos.x = middlePos + offsetAngle + 24;
            southWestPos.x = middlePos + offsetAngle - 24;

            // Past an offset of 16, E and SE are moved one full turn (64 units) to the left: N+16
            // becomes N-48 and +24 becomes -40.
            if (offsetAngle < 16) {
                eastPos.x = northPos.x + 16;
            } else {
                eastPos.x = northPos.x - 48;
                southEastPos.x = middlePos + offsetAngle - 40;
            }
        } else {
            // Mirror of the branch above: at 270 degrees the offset is 16, so N sits at centre-16,
            // S at centre+16 and E at the centre. Because 16 is not below 16, W wraps to N+48 =
            // centre+32.
            float offsetAngle = ((pcAngle - 180) / 180) * 32;
            northPos.x = middlePos - offsetAngle;
            southPos.x = northPos.x + 32;
            eastPos.x = northPos.x + 16;

            northEastPos.x = middlePos - offsetAngle + 8;
            northWestPos.x = middlePos - offsetAngle - 8;
            southWestPos.x = middlePos - offsetAngle - 24;
            southEastPos.x = middlePos - offsetAngle + 24;

            if (offsetAngle < 16) {
                westPos.x = northPos.x - 16;
            } else {
                westPos.x = northPos.x + 48;
                southWestPos.x = middlePos - offsetAngle + 40;
            }
        }

        North.transform.localPosition = northPos;
        South.transform.localPosition = southPos;
        West.transform.localPosition = westPos;
        East.transform.localPosition = eastPos;

        NorthWest.transform.localPosition = northWestPos;
        SouthWest.transform.localPosition = southWestPos;
        NorthEast.transform.localPosition = northEastPos;
        SouthEast.transform.localPosition = southEastPos;
    }
}

/*
 * Holds one grid cell's coordinates, class, type, direction, fog flag and player status. It turns
 * them into one mesh from itsMeshTable for the FacePlane child. Every setter stores its values and
 * then calls SetupMesh, which picks the mesh index and sets the face plane's height.
 */
using UnityEngine;

[System.Serializable]
public class GameCellController : MonoBehaviour {
	public int itsPosX = 0;
	public int itsPosZ = 0;
	public int itsClass = 0;
	public int itsType = 0;
	public int itsDirection = 0;
	public bool itsFogMode = false;
	public Mesh[] itsMeshTable = null;

	private Transform itsFacePlane = null;
	private MeshFilter itsMeshFilter = null;
	private int itsPlayerStatus = 0;

	public virtual void Awake () {
		itsFacePlane = transform.Find("FacePlane");
		itsMeshFilter = itsFacePlane.GetComponent<MeshFilter>();
		itsPlayerStatus = 0;
	}

	public virtual void SetCellType (int theClass, int theType, int theDirection, bool theFogMode) {
		itsClass = theClass;
		itsType = theType;
		// Adding 4 before the modulo wraps small negative values. For example, -1 becomes 3 and 6
		// becomes 2.
		itsDirection = ((theDirection + 4) % 4);
		itsFogMode = theFogMode;
		
		SetupMesh();
	}

	public virtual void SetFogMode (bool theFogMode) {
		itsFogMode = theFogMode;
		
		SetupMesh();
	}

	public virtual void SetPlayerStatus (int theStatus, int theDirection) {
		itsPlayerStatus = theStatus;
		itsDirection = ((theDirection + 4) % 4);
		
		SetupMesh();
	}
	
	public virtual int RefPlayerStatus () {
		return itsPlayerStatus;
	}
	
	public virtual void ClearFog () {
		// The mesh is only rebuilt when fog was actually on.
		if (itsFogMode) {
			itsFogMode = false;
			
			SetupMesh();
		}
	}

	private void SetupMesh () {
		var theMeshId = 0;

		// Index 63 is the fallback when no case matches, so itsMeshTable needs at least 64
		// entries. Fog overrides everything else with index 62.
		theMeshId = 63;
		
		if (itsFogMode) {
			theMeshId = 62;
		} else {
			switch (itsClass) {
			case 0:
				if (0 <= itsType && itsType <= 7) {
					theMeshId = (40 + itsType);
				}
				break;
			case 1:
				// With no player status, types 0..4 map to indices 32..36. Status 1 uses the
				// direction (0..3), and higher statuses use 4 plus the direction (4..7).
				if (itsPlayerStatus < 1) {
					if (0 <= itsType && itsType <= 4) {
						theMeshId = (32 + itsType);
					}
				} else if (itsPlayerStatus < 2) {
					theMeshId = itsDirection;
				} else {
					theMeshId = (4 + itsDirection);
				}
				break;
			case 2:
				if (1 <= itsType && itsType <= 5) {
					// For example, type 2 with direction 3 gives 4 + 8 + 3 = 15, so types 1..5
					// span indices 8..27. Type 0 uses 28.
					theMeshId = (4 + (itsType * 4) + itsDirection);
				} else if (itsType == 0) {
					theMeshId = 28;
				}
				break;
			}
		}
		
		// Outside play mode, FacePlane and its MeshFilter are looked up here again instead of
		// using the references cached in Awake.
		if (!Application.isPlaying) {
			itsFacePlane = transform.Find("FacePlane");
			itsMeshFilter = itsFacePlane.GetComponent<MeshFilter>();
		}

		itsMeshFilter.mesh = itsMeshTable[theMeshId];
		
		Vector3 theLocalPosition = itsFacePlane.localPosition;
		// Class 1 faces sit at local height 0, and every other class sits at height 1.
		theLocalPosition.y = (itsClass == 1) ? 0 : 1;
		itsFacePlane.localPosition = theLocalPosition;
	}
}

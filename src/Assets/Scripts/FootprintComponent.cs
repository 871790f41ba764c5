using UnityEngine;

// Marks an object whose BoxCollider takes up cells of the Grid.
public class FootprintComponent : MonoBehaviour
{
}

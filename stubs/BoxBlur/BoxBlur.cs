// Stand-in for the BoxBlur camera image effect (nothing is rendered).
using UnityEngine;

public class BoxBlur : MonoBehaviour
{
}

/*
 * Declares an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

public class UserSchoolDetailsDialog : MonoBehaviour
{
    
}

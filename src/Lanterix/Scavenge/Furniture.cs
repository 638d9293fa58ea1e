/*
 * Component whose Start and Update contain no code.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class Furniture : MonoBehaviour
  {
    void Start()
    {
      
    }

    void Update()
    {
      
    }
  }
}

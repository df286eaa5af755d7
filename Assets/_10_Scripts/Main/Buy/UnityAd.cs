/*
 * Empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;

namespace Assets._10_Scripts.Main.Buy
{
    public class UnityAd : MonoBehaviour
    {
    }
}

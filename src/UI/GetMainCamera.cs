/*
 * On start, gives the canvas the main camera as its world camera.
 */
using UnityEngine;

namespace UI
{
    public class GetMainCamera : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        
        void Start()
        {
            _canvas.worldCamera = Camera.main;
        }
    }
}

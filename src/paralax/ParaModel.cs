/*
 * Endless background scroller: when cameraFollow comes within viewZone of the leftmost or
 * rightmost child layer, the layer at the far end is moved bgSize beyond the near end. leftIndex
 * and rightIndex mark the two ends of this ring of layers, shift together and wrap at the array
 * bounds. Start must fill layers before Update reads them. SetBG swaps every child's material and
 * sets the height.
 */
using UnityEngine;

namespace paralax
{
    public class ParaModel : MonoBehaviour
    {
        [HideInInspector]
        public Transform[] layers;
        [HideInInspector]
        public int leftIndex;
        [HideInInspector]
        public int rightIndex;
        public float bgSize = 12.8f;
        public float viewZone = 10;
        public Transform cameraFollow;
        public Material[] materialBG;
        public float offsetY = 0;
        public void SetBG(int index)
        {
            // Index 0 uses offsetY as the height; any other index puts the object at y 0.
            if (index == 0)
            {
                transform.position = new Vector3(transform.position.x, offsetY, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);

            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material = materialBG[index];
            }
        }

        private void Start()
        {
            layers = new Transform[transform.childCount];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = transform.GetChild(i);
            }
            leftIndex = 0;
            rightIndex = layers.Length - 1;
        }

        private void Update()
        {
            if (cameraFollow.position.x < layers[leftIndex].position.x + viewZone)
            {
                ScrollLeft();
            }
            if (cameraFollow.position.x > layers[rightIndex].position.x - viewZone)
            {
                ScrollRight();
            }
        }

        private void ScrollLeft()
        {
            // For example, with three layers, left 0 and right 2, layer 2 moves bgSize to the left
            // of layer 0 and becomes the left end, and right becomes 1.
            layers[rightIndex].position = new Vector3(layers[leftIndex].position.x - bgSize, transform.position.y, 0);
            leftIndex = rightIndex;
            rightIndex--;
            if (rightIndex < 0)
            {
                rightIndex = layers.Length - 1;
            }
        }

        private void ScrollRight()
        {
            // This mirrors ScrollLeft: the left end moves past the right end and leftIndex
            // advances, wrapping from the last layer back to 0.
            layers[leftIndex].position = new Vector3(layers[rightIndex].position.x + bgSize, transform.position.y, 0);
            rightIndex = leftIndex;
            leftIndex++;
            if (leftIndex == layers.Length)
            {
                leftIndex = 0;
            }
        }
    }
}

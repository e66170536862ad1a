/*
 * Scrolls the particle material's texture vertically at partTextureScrollSpeed units per second,
 * starting from the material's own offset.
 */
using UnityEngine;

public class CircuitTextureScroll : MonoBehaviour {

    
        public float partTextureScrollSpeed = -1f;
        private ParticleSystem ps;
        private Material particleMaterial;

        private Vector2 partOffset;

        // Use this for initialization
        void Start () {
            ps = GetComponent<ParticleSystem>();		
            particleMaterial = ps.GetComponent<Renderer>().material;
            partOffset = particleMaterial.mainTextureOffset;


        }

        void LateUpdate () {
            partOffset.y += partTextureScrollSpeed*Time.deltaTime;
            // At speed -1 the offset reaches -1 after about one second and is reset to 0, one full
            // texture height.
            if (partOffset.y <= -1)
            {
                partOffset.y = 0;
            }
            particleMaterial.mainTextureOffset = partOffset;
        }
	
}

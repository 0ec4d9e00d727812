/*
 * Copies the renderer's particle mesh in Awake and, before each camera render, rewrites its
 * vertices to face that camera. The original vertices stay in vertices, and rvertices is reused as
 * the output buffer.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour {
	Mesh mesh;
	Vector3[] vertices;
	Vector3[] rvertices;

	void Awake () {
		// The private copy keeps the vertex rewrites off the shared mesh asset.
		mesh = Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
		GetComponent<ParticleSystemRenderer>().mesh = mesh;

		vertices = new Vector3[mesh.vertices.Length];
		for(int i=0;i<vertices.Length;i++) {
			vertices[i]=mesh.vertices[i];
		}
		rvertices = new Vector3[vertices.Length];
	}

	void OnWillRenderObject() {
		if(mesh==null || Camera.current==null)
			return;
		Quaternion rotation=Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
		Quaternion inv = Quaternion.Inverse(transform.rotation);

		for(int i=0;i<rvertices.Length;i++) {
			rvertices[i]=rotation*vertices[i];
			// The inverse object rotation cancels this transform's own rotation, so only the
			// camera's orientation remains.
			rvertices[i]=inv*rvertices[i];
		}
		mesh.vertices=rvertices;
	}
}

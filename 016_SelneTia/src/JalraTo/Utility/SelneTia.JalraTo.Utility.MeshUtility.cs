/*
 * Produces UV-shifted copies of meshes by cloning each vertex attribute array into a new Mesh and
 * offsetting the first UV channel. A zero offset returns the original mesh itself rather than a
 * copy, so editing that result edits the original.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Utility
{
    public class MeshUtility
    {
        public static Mesh ShiftUV(Vector2 offset, Mesh originalMesh)
        {
            if (offset.x == 0f && offset.y == 0f)
            {
                return originalMesh;
            }

            Mesh shiftedMesh = CloneMesh(originalMesh);
            // Mesh.uv returns a copy of the array, so the shifted array has to be assigned back.
            Vector2[] uvs = shiftedMesh.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                // For example, UV (0.25, 0.5) with offset (0.5, 0) becomes (0.75, 0.5); values
                // past 1 are left for the texture's wrap mode.
                uvs[i] = uvs[i] + offset;
            }

            shiftedMesh.uv = uvs;
            return shiftedMesh;
        }

        public static T[] ArrayCopy<T>(T[] original)
        {
            T[] copy = new T[original.Length];
            Array.Copy(original, copy, original.Length);
            return copy;
        }

        public static Mesh CloneMesh(Mesh originalMesh)
        {
            Mesh clone = new Mesh();
            // Vertices are set before triangles because Unity checks triangle indices against the
            // current vertex count.
            clone.vertices = ArrayCopy(originalMesh.vertices);
            clone.triangles = ArrayCopy(originalMesh.triangles);
            clone.uv = ArrayCopy(originalMesh.uv);
            clone.uv2 = ArrayCopy(originalMesh.uv2);
            clone.uv3 = ArrayCopy(originalMesh.uv3);
            clone.uv4 = ArrayCopy(originalMesh.uv4);
            clone.tangents = ArrayCopy(originalMesh.tangents);
            clone.normals = ArrayCopy(originalMesh.normals);
            clone.colors = ArrayCopy(originalMesh.colors);
            clone.colors32 = ArrayCopy(originalMesh.colors32);
            clone.bindposes = ArrayCopy(originalMesh.bindposes);
            clone.boneWeights = ArrayCopy(originalMesh.boneWeights);
            // Bounds are copied directly, so the clone needs no RecalculateBounds call.
            clone.bounds = originalMesh.bounds;
            return clone;
        }
    }
}

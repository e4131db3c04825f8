/*
 * Merges the meshes of this object and its active children that have an enabled MeshRenderer into
 * one new object, then hides the source blocks. CombineMeshes does the whole job.
 * FindEnabledMeshFilters supplies the filters, and every submesh is grouped by its material. Each
 * group is merged into a temporary mesh, and those temporary meshes become separate submeshes of
 * the final mesh, one per distinct material. The parents of the source blocks are stored in
 * usedBlockRoots, which EnableUsedBlocks later toggles, so CombineMeshes must run before
 * EnableUsedBlocks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CombineBlocks : MonoBehaviour
{
    /// <summary>
    /// Holds one entry per filter returned by FindEnabledMeshFilters, in the same order, and is
    /// rebuilt on each CombineMeshes call.
    /// </summary>
    public GameObject[] usedBlocks;
    public GameObject cbResult = null;
    public int vertexCount = 0;
    public GameObject copyTarget;
    /// <summary>
    /// Holds the distinct parents of usedBlocks. It stays null until CombineMeshes has run, and
    /// EnableUsedBlocks iterates it.
    /// </summary>
    public  List<UnityEngine.Transform> usedBlockRoots;

    public void CombineMeshes()
    {
        var combinedMesh = new GameObject();
        combinedMesh.name = string.Format("{0}[Combined]", name);
        combinedMesh.gameObject.AddComponent<MeshFilter>();
        combinedMesh.gameObject.AddComponent<MeshRenderer>();

        List<MeshFilter> mbesh_filter_list = FindEnabledMeshFilters();

        // This array is sized to the filter count so that index meshFilterIndex matches the source
        // filter.
        usedBlocks = new GameObject[mbesh_filter_list.Count];

        // ...メッシュフィルター総数の分だけ配列を作成
        List<UnityEngine.Material> allMaterials = new List<UnityEngine.Material>();
        List<List<UnityEngine.CombineInstance>> submeshCombiners = new List<List<UnityEngine.CombineInstance>>();
        for (int meshFilterIndex = 0; meshFilterIndex < mbesh_filter_list.Count; meshFilterIndex++)
        {
            MeshFilter[] meshFilters = mbesh_filter_list[meshFilterIndex].GetComponents<MeshFilter>();
            usedBlocks[meshFilterIndex] = mbesh_filter_list[meshFilterIndex].gameObject;
            foreach (MeshFilter candidate in meshFilters)
            {
                var meshRenderer = candidate.GetComponent<MeshRenderer>();

                // This break skips every remaining filter on this object, not just this one.
                if (candidate.sharedMesh == null)
                {
                    // なぜかメッシュがない。
                    break;
                }

                for (int meshRendererMaterialIndex = 0; meshRendererMaterialIndex < candidate.sharedMesh.subMeshCount; meshRendererMaterialIndex++)
                {
                    if (meshRenderer == null)
                    {
                        // なぜかレンダラーがない。
                        break;
                    }

                    // 子オブジェクトの使用マテリアルよりインデックスが低い
                    // かつ、メッシュレンダラーの使用メッシュよりインデックスが低い場合のルート
                    if (meshRendererMaterialIndex < meshRenderer.sharedMaterials.Length &&
                    meshRendererMaterialIndex < candidate.sharedMesh.subMeshCount)
                    {
                        // 現在の使用マテリアルを
                        // 全てのマテリアルの配列から
                        // 検索を行う。
                        var materialArrayIndex = allMaterials.IndexOf(meshRenderer.sharedMaterials[meshRendererMaterialIndex]);

                        // 見つからなかった場合
                        if (materialArrayIndex == -1)
                        {
                            // 全てのマテリアルの配列に
                            //子オブジェクトの使用したマテリアルを追加。
                            allMaterials.Add(meshRenderer.sharedMaterials[meshRendererMaterialIndex]);
                            materialArrayIndex = allMaterials.Count - 1;
                        }

                        //！ここを通るのはメッシュフィルター総数分ループするから。
                        //次にループする番号のメッシュフィールが使用した分の場所を確保。
                        submeshCombiners.Add(new List<UnityEngine.CombineInstance>());

                        var combineInstance = new CombineInstance();

                        // Vertices are baked into world space, so the combined object must sit at
                        // the world origin with no rotation or scale for them to line up.
                        combineInstance.transform = meshRenderer.transform.localToWorldMatrix;

                        combineInstance.subMeshIndex = meshRendererMaterialIndex;

                        //メッシュフィルターで示されているメッシュをcombineInstanceに持たせる。
                        combineInstance.mesh = candidate.sharedMesh;

                        // Indexing by material position is valid because each pass through this
                        // branch adds one list, so the list count never falls below the material
                        // count; any extra lists stay unused.
                        submeshCombiners[materialArrayIndex].Add(combineInstance);
                    }
                }
            }
        }

        var submeshMeshes = new Mesh[allMaterials.Count];
        var bigCombiner = new CombineInstance[allMaterials.Count];
        for (int materialArrayIndex = 0; materialArrayIndex < allMaterials.Count; materialArrayIndex++)
        {
            var combiners = submeshCombiners[materialArrayIndex].ToArray();

            submeshMeshes[materialArrayIndex] = new Mesh();
            // Passing true, true flattens the group into a single submesh and applies each
            // instance's world matrix.
            submeshMeshes[materialArrayIndex].CombineMeshes(combiners, true, true);

            bigCombiner[materialArrayIndex] = new CombineInstance();
            bigCombiner[materialArrayIndex].mesh = submeshMeshes[materialArrayIndex];
            bigCombiner[materialArrayIndex].subMeshIndex = 0;
        }

        combinedMesh.GetComponent<MeshFilter>().sharedMesh = new Mesh();
        // With mergeSubMeshes false, each group stays its own submesh in material order; for
        // example, groups for materials A and B become submeshes 0 and 1.
        combinedMesh.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(bigCombiner, false, false);

        // The temporary meshes are destroyed only after their data has been copied into the final
        // mesh.
        foreach (var mesh in submeshMeshes)
        {
            mesh.Clear();
            DestroyImmediate(mesh);
        }

        var meshRendererOfCombindMesh = combinedMesh.GetComponent<MeshFilter>().GetComponent<MeshRenderer>();
        if (meshRendererOfCombindMesh == null)
        {
            meshRendererOfCombindMesh = gameObject.AddComponent<MeshRenderer>();
        }
        
        // Submesh i draws with allMaterials[i], because both follow the same order of first
        // appearance.
        meshRendererOfCombindMesh.materials = allMaterials.ToArray();

		cbResult = combinedMesh.gameObject;

        usedBlockRoots = new  List<UnityEngine.Transform>();

        // ビルディングブロックとして使われたブロックたちを探して
        // ブロックのマネージング親をビルディングブロックに記録しておく。

        for(int i = 0; i < usedBlocks.Length; i++)
        {
            if( usedBlocks[i] == null )
            {
                continue;
            }
            Transform trs = usedBlocks[i].transform.parent;
            if( trs == null )
            {
                continue;
            }
            // Several blocks under one parent add that parent only once.
            if( usedBlockRoots.IndexOf(trs) == -1 )
            {
                usedBlockRoots.Add(trs);
            }
        }

        // ビルディングブロックとして、複数のブロックが集合した
        // ブロックを見えなくしておく。
        EnableUsedBlocks(false);

        combinedMesh.transform.parent = transform;
        // Reparenting keeps the world pose, so the object stays at the origin. The final parent is
        // this object's own parent, or none when it has no parent.
        combinedMesh.transform.parent = transform.parent == null ? null : transform.parent;

		vertexCount = combinedMesh.GetComponent<MeshFilter>().sharedMesh.vertexCount;
    }

    /// <summary>
    /// Returns the filters on this object and its active descendants whose MeshRenderer exists and
    /// is enabled. A filter without a renderer is skipped.
    /// </summary>
    private List<MeshFilter> FindEnabledMeshFilters()
    {
        List<MeshFilter> results = new List<MeshFilter>();

        MeshRenderer mesh_renderer = null;

        // このビルディングブロックを構成する配下にあるMeshFilterを
        // 配列として返却する。
        MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();

        for (int i = 0; i < meshFilters.Length; i++)
        {
            mesh_renderer = meshFilters[i].GetComponent<MeshRenderer>();

            if (mesh_renderer != null &&
            mesh_renderer.enabled)
            {
                 results.Add(meshFilters[i]);
            }
        }

        return results;
    }

    /// <summary>
    /// Acts on the parents stored by CombineMeshes rather than on the blocks themselves.
    /// </summary>
    public void EnableUsedBlocks(bool _b)
    {
        for( int i = 0; i < usedBlockRoots.Count; i++)
        {
            NGUITools.SetActive(usedBlockRoots[i].gameObject, _b);
        }
    }
}

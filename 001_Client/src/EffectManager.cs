/*
 * Attaches two smoke effects, yellow and red, to a role object: each prefab is loaded through
 * ResourceManager, and its callback clones it under the role, places it at a fixed local offset,
 * hides it, and stores it with its particle system on the role's RoleControl.
 */
using UnityEngine;

public class EffectManager : Singleton<EffectManager>
{
    public void InitRunEffect(GameObject roleGo)
    {
        // RoleControl is looked up once and captured by both callbacks, so the role must already
        // have that component.
        RoleControl roleControl = roleGo.GetComponent<RoleControl>();
        //黄烟初始化
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/smoke_yellow", (o) =>
        {
            GameObject assetParfab = o as GameObject;
            GameObject go = Util.AddChild(roleGo, assetParfab);
            go.name = "Effect_smoke_yellow";
            go.transform.localPosition = new Vector3(-0.15f, -0.04f, -0.94f);
            // Effects start inactive; each prefab needs a child named Particle System for the
            // lookup below.
            go.SetActive(false);
            roleControl.RunEffect1 = go;
            roleControl.YellowParticle = go.transform.Find("Particle System").GetComponent<ParticleSystem>();
                
        });

        //红烟初始化
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/Effect/smoke_red", (o) =>
        {
            GameObject assetParfab = o as GameObject;
            GameObject go = Util.AddChild(roleGo, assetParfab);
            go.name = "Effect_smoke_red";
            go.transform.localPosition = new Vector3(-0.15f, 0.2f, -0.9f);
            go.SetActive(false);
            roleControl.RunEffect2 = go;
            roleControl.RedParticle = go.transform.Find("Particle System").GetComponent<ParticleSystem>();


        });
    }
}

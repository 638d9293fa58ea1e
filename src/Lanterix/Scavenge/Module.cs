/*
 * Base types for loadable modules, plus a loader. The loader loads a scene additively by name,
 * moves all its root objects to a given position, and finds the Module component among them. It
 * calls that module's Load before reporting back through a callback. Two gizmo component types
 * hold colour, icon, size and offset settings; their OnDrawGizmos bodies are empty and virtual.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RG.Lanterix.Scavenge
{
  public class GizmoDrawerSphere : MonoBehaviour
  {
    public Color GizmoColor;
    public string GizmoIconName;
    
    public float Radius = 0.5f;
    public Vector3 IconOffset = new Vector3(0.0f, 1.0f, 0.0f);
    public virtual void OnDrawGizmos()
    {
    }
  }

  public class GizmoDrawerCube : MonoBehaviour
  {
    public Color GizmoColor;
    public string GizmoIconName;
    
    public Vector3 Size = Vector3.one;
    public Vector3 IconOffset = new Vector3(0.0f, 1.0f, 0.0f);
    public virtual void OnDrawGizmos()
    {
    }
  }
  /// <summary>
  /// A component placed on a root object of a module scene. ModuleLoader calls Load once the scene
  /// has finished loading.
  /// </summary>
  public abstract class Module : MonoBehaviour
  {
    public abstract void Load();
    public abstract void Unload();
  }

  public class ModuleLoader
  {
    public string SceneName;
    
    public Module  Module { get; protected set; }
    public bool    IsLoaded { get; protected set; }
    public Scene   Scene { get { return _scene; } }

    private Scene _scene;
    private AsyncOperation _loadingOperation;
    
    private List<GameObject> _rootGameObjects = new List<GameObject>(4);
    
    public ModuleLoader(string name)
    {
      SceneName = name;
    }

    /// <summary>
    /// Run as a coroutine. At least one root object must carry a Module component. Module is taken
    /// from the first root that has one, and only while it is still unset.
    /// </summary>
    public IEnumerator Load(Vector3 position, Action<ModuleLoader, Module> callback)
    {
      _loadingOperation = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
      while (!_loadingOperation.isDone)
      {
        yield return null;
      }

      _scene = SceneManager.GetSceneByName(SceneName);
      _scene.GetRootGameObjects(_rootGameObjects);
      for (int i = 0; i < _rootGameObjects.Count; i++)
      {
        var go = _rootGameObjects[i];
        go.transform.position = position;

        if (Module == null)
        {
          Module = go.GetComponent<Module>();
        }
      }
      
      Module.Load();
      
      IsLoaded = true;
      
      // Two more frames pass between Load and the callback, with IsLoaded already true.
      yield return null;
      yield return null;
      
      callback?.Invoke(this, Module);
    }
    
  }

}

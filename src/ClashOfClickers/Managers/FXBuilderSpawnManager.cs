/*
 * Spawns a pooled board effect at a builder's position each time GameBuilderManager reports an
 * allied board event, passing this manager to the effect's BuilderFX. Effects go back to their
 * pool through ReleaseFX or ReleaseAll.
 */
#region USING_DIRECTIVES

using ClashOfClickers.Pooling;
using UnityEngine;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    /// <summary>
    /// this class manages the pool of FXBuilder
    /// </summary>
    public class FXBuilderSpawnManager : SpawnManager {

        public FXBuilderSpawnManager() : base() { }

        /// <summary>
        /// Empty: base.Init is not called.
        /// </summary>
        public override void Init() { }

        public override void AddListeners() {
            // Removing before adding keeps one subscription even if AddListeners runs twice.
            Singleton<GameBuilderManager>.Instance.OnBoardBuilderAlly -= OnBoardBuilderAllyHandler;
            Singleton<GameBuilderManager>.Instance.OnBoardBuilderAlly += OnBoardBuilderAllyHandler;
        }

        public override void RemoveListeners() {
            Singleton<GameBuilderManager>.Instance.OnBoardBuilderAlly -= OnBoardBuilderAllyHandler;
        }

        public override void ReleaseAll() {
            // Goes backwards, since each Release removes its entry; every entry is released as a
            // BuilderFXBoard, whatever type it has.
            for (int i = _currentSpawns.Count - 1; i >= 0; --i) {
                Release(PoolObjType.BuilderFXBoard, _currentSpawns[i]);
            }
        }

        public void ReleaseFX(PoolObjType type, Transform t) {
            Release(type, t);
        }

        private void OnBoardBuilderAllyHandler(BuilderUnits sender, System.EventArgs e) {
            PoolObj obj = Spawn(PoolObjType.BuilderFXBoard, sender.transform.position, Quaternion.identity);
            obj.Obj.GetComponent<BuilderFX>().Init(this);
        }

    }
}

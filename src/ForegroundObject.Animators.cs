    public partial class ForegroundObject {
        /// <summary>
        /// Uses the defaults of the fullest overload: the far-zoom image does not rotate, the
        /// offset is Mat.Zero and the animation does not loop.
        /// </summary>
        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount) {
            InitializePlayerTypeAnimator(FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
        }

        /// <summary>
        /// Same as the six-argument overload with looping turned off.
        /// </summary>
        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset) {
            InitializePlayerTypeAnimator(FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, false);
        }

        /// <summary>
        /// When an animator for this Type is already cached, it is shared and every argument here
        /// is ignored. Otherwise the call builds one through InitializeAnimator.
        /// </summary>
        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping) {
            if (TypeAnimators.ContainsKey(Type)) {
                Animator = TypeAnimators[Type];
            } else {
                // The folder is named after the type, e.g. type Fighter gives "Ships/Fighter/".
                InitializeAnimator("Ships/" + Type + "/", FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, IsAnimationLooping);
            }
        }

        /// <summary>
        /// For a still image: MaxAnimationIndex 1, skip count 0, an empty far-zoom name, no
        /// rotation and no looping.
        /// </summary>
        public void InitializeAnimator(string BaseImageName) {
            InitializeAnimator(BaseImageName, "", 1, 0, false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount) {
            InitializeAnimator(BaseImageName, "", MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount) {
            InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping) {
            // Does nothing when this object already has an Animator, so a second call never
            // changes the first settings.
            if (Animator == null) {
                // Explosion types never share an animator. Each explosion builds and loads its
                // own, and it is never put in the per-type cache.
                bool typeAnimator = true;
                switch (Type) {
                    case ForegroundObjectType.ExplosionLarge:
                    case ForegroundObjectType.ExplosionSmall:
                    case ForegroundObjectType.ExplosionLargeGreen:
                        typeAnimator = false;
                        break;
                }
                // The first object of a cacheable type creates the animator and registers it.
                // Later objects of that type reuse it, and their arguments have no effect.
                if (typeAnimator && TypeAnimators.ContainsKey(Type)) {
                    Animator = TypeAnimators[Type];
                } else {
                    Animator = new ForegroundObjectAnimator(Type);
                    Animator.IsTypeBasedAnimator = typeAnimator;
                    if (typeAnimator) {
                        TypeAnimators[Type] = Animator;
                    }
                    Animator.BaseImageName = BaseImageName;
                    Animator.FarZoomImageName = FarZoomImageName;
                    Animator.MaxAnimationIndex = MaxAnimationIndex;
                    Animator.MaxAnimationSkipCount = MaxAnimationSkipCount;
                    Animator.FarZoomImageRotates = FarZoomImageRotates;
                    Animator.FarZoomImageRotationOffset = FarZoomImageRotationOffset;
                    Animator.IsAnimationLooping = IsAnimationLooping;
                    // Every type except WormholeAI passes true to InitializeImages. WormholeAI
                    // passes false.
                    bool backgroundLoad = true;
                    switch (Type) {
                        case ForegroundObjectType.WormholeAI:
                            backgroundLoad = false;
                            break;
                    }
                    Animator.InitializeImages(backgroundLoad);
                    // The far-zoom image is checked only after the images are loaded, and only
                    // when the game has a UI. In UI-less mode a missing image is allowed.
                    if (!Game.IsUILess && Animator.FarZoomImage == null) {
                        throw new System.Exception("No far zoom image set for " + Type + "!");
                    }
                }
            }
        }
    }

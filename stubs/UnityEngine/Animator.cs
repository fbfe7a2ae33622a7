// Part of the Unity engine stand-in: Animator. There is no state machine or pose: parameters, the
// state last played, IK goals and the look-at target are kept, and OnAnimatorIK is sent each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftHand,
        RightHand
    }

    public enum HumanBodyBones
    {
        LeftUpperLeg,
        RightUpperLeg
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        readonly Vector3[] ikPosition = new Vector3[2];
        readonly Quaternion[] ikRotation = new Quaternion[2];
        readonly float[] ikPositionWeight = new float[2], ikRotationWeight = new float[2];

        public float speed { get; set; } = 1f;

        // Host part: the state name last given to Play, and the look-at target and weight.
        public string playedState { get; private set; }
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        public void SetBool(string name, bool value) => parameters[name] = value;

        // A trigger stays set until ResetTrigger (no transition consumes it); GetBool reads it.
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => playedState = stateName;

        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeight[(int)goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeight[(int)goal] = value;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPosition[(int)goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotation[(int)goal] = goalRotation;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPositionWeight[(int)goal];
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPosition[(int)goal];
        public Quaternion GetIKRotation(AvatarIKGoal goal) => ikRotation[(int)goal];

        // Each bone is a child of this object named after it, made on first request.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            string bone = humanBoneId.ToString();
            foreach (Transform child in transform.children)
            {
                if (child.name == bone) return child;
            }
            var go = new GameObject(bone);
            go.transform.SetParent(transform, false);
            return go.transform;
        }

        internal override void HostUpdate() => gameObject.SendMessage("OnAnimatorIK", 0);
    }
}

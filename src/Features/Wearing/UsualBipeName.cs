/*
 * String constants for skeleton bone names, which let lookups by name reuse one spelling.
 */
namespace Fenratro.Features.Wearing
{
    public static class UsualBipeName
    {
        public const string Spine = "Bip001 Spine";
        public const string Spine1 = "Bip001 Spine1";
        public const string Neck = "Bip001 Neck";
        public const string Head = "Bip001 Head";
        public const string Pelvis = "Bip001 Pelvis";
        /// <summary>
        /// Each value is the shared prefix, a space, an optional L or R side letter, and then the
        /// part name, as in L Clavicle and R Clavicle.
        /// </summary>
        public const string L_Clavicle = "Bip001 L Clavicle";
        public const string R_Clavicle = "Bip001 R Clavicle";
        public const string L_UpperArm = "Bip001 L UpperArm";
        public const string R_UpperArm = "Bip001 R UpperArm";
        public const string L_Thigh = "Bip001 L Thigh";
        public const string R_Thigh = "Bip001 R Thigh";
        public const string L_Calf = "Bip001 L Calf";
        public const string R_Calf = "Bip001 R Calf";
    }
}

namespace BRAROTO
{
    /// <summary>
    /// 动作状态名
    /// Animator state names shared by the fighters; each value is its own name, so
    /// they can stand in switch labels where the scripts would otherwise write the literal.
    /// </summary>
    public static class dName
    {
        public const string Idle = "Idle";
        public const string Move = "Move";
        public const string SetPose = "SetPose";
        public const string StandForward = "StandForward";
        public const string JumpUp = "JumpUp";
        public const string JumpFall = "JumpFall";
        public const string Landed = "Landed";
        public const string Hurt0 = "Hurt0";
        public const string HurtAir = "HurtAir";
        public const string Stiff = "Stiff";
        public const string FallFly = "FallFly";
        public const string FallFly2 = "FallFly2";
        public const string FallDown = "FallDown";
        public const string FallDown_noParam = "FallDown_noParam";
        public const string GetUp = "GetUp";
        public const string Dead = "Dead";
    }
}

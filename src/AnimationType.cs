namespace TheNeverEndingGame
{
    // Summary:
    //     Corresponds to the different animations within a given player's avatar.
    public enum AnimationType
    {
        /// Summary:
        ///     Animation that corresponds to the first idle state of the avatar.
        Idle1 = 0,
        /// <summary>
        /// Further idle poses. Idle1 to Idle4 keep the values 0 to 3 in a row, so any integer from
        /// 0 to 3 cast to this type is an idle pose.
        /// </summary>
        Idle2 = 1,
        Idle3 = 2,
        /// <summary>
        /// Renumbering any member changes which animation an existing integer value stands for.
        /// </summary>
        Idle4 = 3,

        /// Summary:
        ///     Animation that corresponds to the avatar walking.
        Walk = 4,
        // Summary:
        //     Animation that corresponds to the avatar jumping.
        Jump = 5,
        // Summary:
        //     Animation that corresponds to a kick.
        Kick = 6,
        // Summary:
        //     Animation that corresponds to a punch.
        Punch = 7,
        // Summary:
        //     Animation that corresponds to the avatar falling down.
        Faint = 8,
    }
}

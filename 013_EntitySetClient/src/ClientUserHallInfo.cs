/*
 * A client-side hall user record: it adds a display name and an image index to the shared
 * UserHallInfo, and it can copy itself into a new, independent instance.
 */
namespace EntitySet.Client
{
    using EntitySet.Common;

    public class ClientUserHallInfo : UserHallInfo
    {
        private string _UserName;
        private int imageIndex;

        /// <summary>
        /// Builds a new object by assigning each listed base value and both client-only values, so
        /// changes to the copy's properties do not affect this instance.
        /// </summary>
        public ClientUserHallInfo Clone()
        {
            return new ClientUserHallInfo { 
                UserId = base.UserId,
                UserName = this.UserName,
                ImageIndex = this.ImageIndex,
                HallId = base.HallId,
                DeskId = base.DeskId,
                DeskPosition = base.DeskPosition,
                IsPrepareOK = base.IsPrepareOK,
                Score = base.Score
            };
        }

        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                this._UserName = value;
            }
        }

        public int ImageIndex
        {
            get
            {
                return this.imageIndex;
            }
            set
            {
                this.imageIndex = value;
            }
        }
    }
}

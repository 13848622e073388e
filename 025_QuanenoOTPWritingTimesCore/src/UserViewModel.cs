/*
 * Wraps a User for data binding: it copies the user's fields at construction and raises
 * PropertyChanged so bound views refresh. It adds a selection flag, a remark editor, a
 * confirm-password field, and a toggle for the CREATE_USER bit of the Permissions mask. Update
 * copies the editable fields from a fresh User and then notifies every displayed property.
 */
using Quaneno.Util;
using Quaneno.Web.Core;
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core
{
    /// <summary>
    /// 使用者物件的呈現設定
    /// </summary>
    public class UserViewModel : User, INotifyPropertyChanged
    {
        private bool _isSelected;

        public string ConfirmNewPassword { get; set; } = string.Empty;

        /// <summary>
        /// 初始化<see cref="UserViewModel"></see>的新執體,並依<see cref="User"/>物件中的資訊設定相關的屬性
        /// </summary>
        /// <param name="user"></param>
        internal UserViewModel(User user)
        {
            UserName = user.UserName;
            Password = user.Password;
            IsEnable = user.IsEnable;
            Remark = user.Remark;
            Permissions = user.Permissions;
            MasterUserName = user.MasterUserName;
            IsResetPassword = user.IsResetPassword;
            CreateDate = user.CreateDate;
            UpdatePasswordDate = user.UpdatePasswordDate;
        }

        /// <summary>
        /// 是否可以建立使用者
        /// </summary>
        public bool IsSupportCreateUser
        {
            get
            {
                // True when the CREATE_USER bit is set in Permissions, whatever the other bits
                // are.
                return (Permissions & (int)Permission.CREATE_USER) != 0;
            }

            set
            {
                // The setter clears the CREATE_USER bit and sets it again only when value is true,
                // leaving every other bit as it was. The unsigned casts keep the mask operations
                // valid even when the sign bit is in use. The setter raises no notification
                // itself; Update notifies IsSupportCreateUser.
                uint value32 = (uint)Permissions;
                value32 = value32 & ~(uint)Permission.CREATE_USER;
                value32 = value32 | (uint)(value ? Permission.CREATE_USER : 0);
                Permissions = (int)value32;
            }
        }

        /// <summary>
        /// 編輯備註的用途
        /// </summary>
        public string EditRemark
        {
            get
            {
                return Remark;
            }

            set
            {
                // Both names are raised because Remark and EditRemark expose the same value, so
                // views bound to either one refresh.
                Remark = value;
                OnPropertyChanged("Remark");
                OnPropertyChanged("EditRemark");
            }
        }

        /// <summary>
        /// 是否已選取此項目
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // A notification is raised only on a real change, so setting the same value again
                // does not trigger bound views.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 更新項目
        /// </summary>
        /// <param name="user"></param>
        internal void Update(User user)
        {
            // UserName, MasterUserName and the two dates are not copied here, so they keep the
            // values set at construction.
            Remark = user.Remark;
            IsEnable = user.IsEnable;
            Permissions = user.Permissions;
            Password = user.Password;
            IsResetPassword = user.IsResetPassword;
            OnPropertyChanged("UserName");
            OnPropertyChanged("Password");
            OnPropertyChanged("IsEnable");
            OnPropertyChanged("Remark");
            OnPropertyChanged("EditRemark");
            OnPropertyChanged("Permissions");
            OnPropertyChanged("MasterUserName");
            OnPropertyChanged("IsResetPassword");
            OnPropertyChanged("CreateDate");
            OnPropertyChanged("UpdatePasswordDate");
            OnPropertyChanged("IsSupportCreateUser");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

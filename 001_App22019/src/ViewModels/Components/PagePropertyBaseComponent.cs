/*
 * Base for page fields: the strings Title, Subtitle, Description, Note and
 * NoValidDescriptionMessage, plus the IsValid, HasValue and AllowRemove flags. Every setter goes
 * through SetProperty, so change events fire only when a value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace App2_2019.ViewModels.Components
{
    public abstract class PagePropertyBaseComponent : NotifyPropertyChanged
    {
        string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        string subtitle = string.Empty;
        public string Subtitle
        {
            get => subtitle;
            set => SetProperty(ref subtitle, value);
        }

        string description = string.Empty;
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        string note = string.Empty;
        public string Note
        {
            get => note;
            set => SetProperty(ref note, value);
        }

        bool isValid = true;
        public bool IsValid
        {
            get => isValid;
            set
            {
                SetProperty(ref isValid, value);
                // Every set of IsValid clears the message, even when IsValid itself did not
                // change.
                NoValidDescriptionMessage = string.Empty;
            }
        }

        bool hasValue;
        public bool HasValue
        {
            // Reads false unless AllowRemove is also true; the AllowRemove setter raises only its
            // own event.
            get => AllowRemove && hasValue;
            set => SetProperty(ref hasValue, value);
        }

        bool allowRemove;
        public bool AllowRemove
        {
            get => allowRemove;
            set => SetProperty(ref allowRemove, value);
        }

        string noValidDescriptionMessage = string.Empty;
        public string NoValidDescriptionMessage
        {
            get => noValidDescriptionMessage;
            set => SetProperty(ref noValidDescriptionMessage, value);
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // A value equal to the stored one, by the type's default comparer, returns false and
            // raises no event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            // onChanged runs before the event, so handlers already see its side effects;
            // propertyName defaults to the calling property's name through CallerMemberName.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}

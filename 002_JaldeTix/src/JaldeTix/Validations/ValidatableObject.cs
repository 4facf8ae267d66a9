/*
 * Wraps one form field value with a list of rules and revalidates whenever a PropertyChanged event
 * named Value arrives. It exposes IsValid and, as Error, the message of the first failing rule.
 * Error stays null until EnableNotify is called, while IsValid keeps updating. ValidationsHelper
 * toggles and validates groups of these by method name.
 */
using JaldeTix.Infrastructure.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JaldeTix.Validations
{
    public class ValidatableObject<T> : BaseViewModel, IValidity
    {
        private readonly List<IValidationRule<T>> _validations;

        private string error;

        public List<IValidationRule<T>> Validations => _validations;

        public string Error
        {
            get => error;
            set => SetProperty(ref error, value);
        }

        private T _value;

        public T Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private bool _isValid;

        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        /// <summary>
        /// This is off by default, so Validate updates IsValid but leaves Error null.
        /// </summary>
        private bool IsEnableNotify { get; set; }

        public void EnableNotify()
        {
            IsEnableNotify = true;
        }

        public void DisableNotify()
        {
            IsEnableNotify = false;
        }

        public ValidatableObject()
        {
            // Starts valid so an untouched field does not report failure before its first
            // validation.
            _isValid = true;
            _validations = new List<IValidationRule<T>>();

            PropertyChanged -= ValidatableObject_PropertyChanged;
            PropertyChanged += ValidatableObject_PropertyChanged;
        }

        private void ValidatableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                Validate();
            }
        }

        public bool Validate()
        {
            // The query is lazy, so Any and FirstOrDefault each rerun the rules; Error takes the
            // message of the first failing rule in list order.
            var errors = _validations.Where(v => !v.Check(Value))
                                    .Select(v => v.ValidationMessage);

            IsValid = !errors.Any();

            Error = IsEnableNotify ? errors.FirstOrDefault() : null;

            return IsValid;
        }

        /// <summary>
        /// Checks the same rules but leaves IsValid and Error unchanged.
        /// </summary>
        public bool ValidateWithoutNotify()
        {
            var errors = _validations.Where(v => !v.Check(Value))
                                   .Select(v => v.ValidationMessage);

            return !errors.Any();
        }
    }
}

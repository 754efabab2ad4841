/*
 * Callback signatures for ContactManager update events; every one receives the sending manager as
 * its first argument.
 */
using System;

namespace GoogleVoice
{
    public delegate void ContactManagerBeforeUpdateDelegate(ContactManager contactManager);
    /// <summary>
    /// Carries both an Exception and the number as a string.
    /// </summary>
    public delegate void ContactManagerMyGVNumberDelegate(ContactManager contactManager, Exception exception,string myGVNumber);
    public delegate void ContactManagerMyNumbersUpdatedDelegate(ContactManager contactManager, Exception exception);
    public delegate void ContactManagerAfterUpdateDelegate(ContactManager contactManager,Exception exception);
}

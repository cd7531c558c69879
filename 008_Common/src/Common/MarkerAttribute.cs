/*
 * Declares an empty attribute type that carries no data, only its presence.
 */
namespace Common
{
    using System;

    public class MarkerAttribute : Attribute
    {
    }
}

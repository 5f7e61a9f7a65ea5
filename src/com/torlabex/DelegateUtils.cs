/*
 * Extension methods that add a handler to a single-cast Action<T> chain without duplicating it.
 * Each removes the handler first, then adds it at the end or at the front, so a repeated add only
 * moves the handler.
 */
using System;

namespace com.torlabex
{
    public static class DelegateUtils
    {
        public static Action<T> Add<T>(this Action<T> p_list, Action<T> p_item)
        {
            if (p_list == null)
            {
                return p_item;
            }
            else
            {
                // The earlier removal means adding the same handler twice leaves one copy, now
                // invoked last.
                p_list -= p_item;
            }
            p_list += p_item;
            return p_list;
        }

        public static Action<T> AddFirst<T>(this Action<T> p_list, Action<T> p_item)
        {
            if (p_list == null)
            {
                return p_item;
            }
            else
            {
                p_list -= p_item;
            }
            // Combining p_item before p_list puts the handler first in the invocation order; if
            // the removal emptied p_list, the sum is p_item alone.
            Action<T> item = p_item;
            item += p_list;
            return item;
        }
    }
}

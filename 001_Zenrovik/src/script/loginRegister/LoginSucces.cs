/*
 * Static holder for login results. OrderID reads "0" until a value is set, and Saved is true once
 * a non-null order id is set.
 */
using System;
namespace script.loginRegister
{
    public class LoginSucces
    {
        private static string orderID;
        public static String OrderID {
            get {
                if(orderID != null)
                return orderID;
                return "0";
            }
            set {
                orderID = value;
            }
        }
        public static Boolean Saved {
            get {
                if (orderID != null)
                    return true;
                return false;
            }
        }

        public static string uid;
        public static string tokens;
    }
}

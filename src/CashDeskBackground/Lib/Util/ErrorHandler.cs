using System;
using System.ComponentModel;

public class ErrorHandler
{
    private static ErrorHandler instance=null;
    

    /**
     * Returns the only instance of the ErrorHandler
     **/
    public static ErrorHandler getInstance()
    {
        if (instance == null)
        {
            instance = new ErrorHandler();
        }
        return instance;
    }    

    /**
     * Handle an exception 
     * Writes to the log 
     * */
    public void handle(Exception e)
    {
        log(e);
    }

    /**
    * Handle an win32 exception 
    * Writes to the log 
    * */
    public void handle(Win32Exception e)
    {
        log(e);
    }

    /**
     * Writes to the log the exception
     * */
    private void log(Exception e)
    {
        Logger.getInstance().error("MESSAGE: ", e.Message, "TO_STRING: ", e.ToString() , e.StackTrace);
    }
}

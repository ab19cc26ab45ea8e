using System;

namespace NfcReadWrite.NfcHandle
{
    /// <summary>
    /// The members are numbered one after another from 0. Inserting a member shifts every later
    /// code, and the numbers must stay in step with the reader's own codes. Invalid_handleError is
    /// 38, so 39 is the last free number below 40.
    /// </summary>
    public enum ST25R3911ComError
    {
        NoError = 0,/* No error */
        NoMemory,/* No memory available */
        Busy,/* Already busy - or library not initialized */
        IOError,/* Error in input or output operation */
        Timeout,/* Time expired */
        RequestError,/* Error of request */
        NoMessage,/* No message - is dammy */
        ParameterError,/* Parameter error */
        SystemError,/* System error */
        FramingError,/* Framing type ERROR */
        OverrunError,/* Overrun detection */
        ProtoError,/* Protocol error */
        Internal,/* ST25R3911 internal error (should never occur) */
        AgainError,/* Function has to be called again */
        Mem_corruptError,/* Memory corruption */
        Not_implementedError,/* Function is not implemented */
        PC_corruptError,/* Program counter corruption */
        SendError,/* Error during send of data */
        Ignore_Error,/* This error type should be ignored if user directly enable as criticalError. no effect to ReDo table */
        SemanticError,/* Semantic error in data input */
        SyntaxError,/* Syntax error in data input */
        CRCerror,/* CRC error */
        NotFound,/* Data element or function not found */
        NotuniqueError,/* Data element not unique */
        NotSupported,/* Operation or data element not supported */
        WriteError,/* Error during write operation */
        FifoError,/* FIFO flow control error */
        ParError,/* Parity error */
        DoneError,/* A done flag occured that indicates that an operation was */
        RF_collisionError,/* RF collision detect */
        HW_overrunError,/* Hardware overrun */
        Release_reqError,/* Release request */
        Sleep_reqError,/* Sleep request */
        Wrong_stateError,/* Wrong state for this operation */
        Max_rerunsError,/* Maximum iterations achieved */
        DisabledError,/* Function deactivated */
        HW_mismatchError,/* Hardware mismatch (IC type, Shield, is mounted...) */
        Link_lossError,/* Another devices has disabled their current field */
        Invalid_handleError,/* Reader handle is invalid or has been destroyed */

        /* Be careful when expanding the error group, because this also affects the harmonization with e.g. cryptolib errors */
        /* make sure that there are still 10 free error spaces left for STxxx library use */


        Incomplete_byteError = 40,/* Incomplete last byte */
        /// <summary>
        /// Continues from 40: Incomplete_byte_0NError equals 40 + N, so three bits received gives
        /// 43.
        /// </summary>
        Incomplete_byte_01Error,/* Incomplete last byte: one bit received */
        Incomplete_byte_02Error,/* Incomplete last byte: two bits received */
        Incomplete_byte_03Error,/* Incomplete last byte: three bits received */
        Incomplete_byte_04Error,/* Incomplete last byte: four bits received */
        Incomplete_byte_05Error,/* Incomplete last byte: five bits received */
        Incomplete_byte_06Error,/* Incomplete last byte: six bits received */
        Incomplete_byte_07Error/* Incomplete last byte: seven bits received */
    }
}

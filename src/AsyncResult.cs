/*
 * Holds the outcome of an operation that completes later, settled once with data or an error
 * message. Whichever of FillData or SetError runs first wins, and later calls are ignored. A
 * timeout in milliseconds sets Expiration. HasData and HasError both read IsDone, which turns an
 * expired pending result into an error.
 */
using System;
public class AsyncResult<T> {
	protected bool done;

	public AsyncResult() {
		done = false;
	}

	public AsyncResult(int timeout) {
		done = false;
		Expiration = DateTime.Now.Add(TimeSpan.FromMilliseconds(timeout));
	}

	public AsyncResult(T data) {
		FillData(data);
	}

	public AsyncResult(string errorCode, string errorMessage) {
		SetError(errorCode, errorMessage);
	}

	public virtual bool Success { get; protected set; }
	public virtual string ErrorMessage { get; protected set; }
	public virtual T Data { get; protected set; }
	public DateTime? Expiration { get; protected set; }

	public virtual bool IsDone {
		get {
				if (!done) {
					if (Expiration.HasValue) {
						if (DateTime.Now > Expiration.Value) {
							// Applied lazily, only when IsDone is read.
							SetError("The operation timed out");
						}
					}
				}
				return done;
		}
	}

	public bool HasData {
		get {
			return IsDone && Success;
		}
	}

	public bool HasError {
		get {
			return IsDone && !Success;
		}
	}

	public void FillData(T data) {
			if (!done) {
				done		=	true;
				Success		=	true;
				Data		=	data;
				ErrorMessage=	null;
			}
	}

	public void SetErrorFormat(string error, params object[] args) {
		// With no args the text is kept verbatim, so literal braces are safe; ("Missing {0}",
		// "id") gives "Missing id".
		SetError(null, (args.Length == 0) ? error : string.Format(error, args));
	}

	public void SetError(string errorMessage) {
		SetErrorFormat(errorMessage);
	}

	public void SetError(Exception exception) {
		string stackTrace = exception.StackTrace.Replace('"', '\'');
		SetError(exception.Message + Environment.NewLine + stackTrace);
	}

	public void SetError<S>(AsyncResult<S> inner) {
		SetError(inner.ErrorMessage);
	}

	public void SetError(string errorCode, string errorMessage) {
			if (!done) {
				done		=	true;
				Success		=	false;
				Data		=	default(T);
				ErrorMessage=	errorMessage;
			}
	}

}

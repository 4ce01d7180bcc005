using System;

namespace Telnotra.Data.MySql
{
    /// <summary>
	/// Define as opções de configuração do provedor, que podem ser configuradas através da connection string.
	/// Use as mesmas configurações com as chaves de Access (AllowOpenMultipleConnections).
    /// Os nomes das configurações não é sensível ao tamanho da letra, nem espaços. 
    /// Exemplos de valores corretos dentro de uma connection string:
	///	<list type="bullet">
	///	<item> allowOpenMultipleConnections=false;</item>
	///	<item> AllowOpenMultipleConnections=true;</item>
	///	<item> Allow Open Multiple Connections=false;</item>
	///	</list>
	/// </summary>
	internal class MySqlSettings{

		private bool _AllowOpenMultipleConnections = true;
        /// <summary>
		/// Controla a possibilidade de se abrir duas ou mais conexões simultâneas (threads paralelas).
		/// </summary>
		public bool AllowOpenMultipleConnections{
			get{ return _AllowOpenMultipleConnections;}
		}

		/// <summary>
		/// Cria a instância deste objeto e popula suas propriedades através das informações do parâmetro.
		/// </summary>
		/// <param name="_params">Parámetros adicionais do string de conexão com o banco de dados. Pode ser vazio para usar valores default.</param>
		public MySqlSettings(String _params){
			this.Parse(_params);
		}

		/// <summary>
		/// Realiza a extração das configurações adicionais do string de conexão.
		/// Cada valor extraído de adiciona ou atualiza na propriedade Values.
		/// </summary>
		/// <param name="_params"></param>
		public void Parse(String _params){
			Char[] delimiterList = new Char[]{';'};
			Char[] equalsList = new Char[]{'='};
			
			// Throws on a null argument; an empty string yields one empty entry that the name
			// check skips.
			String[] lstParams = _params.Split(delimiterList);
			for (int i=0; i < lstParams.Length; i++){

				// Splits on every '=', so a value containing '=' keeps only the part before the
				// second '='.
				String[] chaveValor = lstParams[i].Split(equalsList);
				String name = (chaveValor.Length > 0 ? chaveValor[0] : string.Empty);
				String value = (chaveValor.Length > 1 ? chaveValor[1] : string.Empty);

				// Extrai o valor da chave
				if (!String.IsNullOrEmpty(name)){
					Parse(name, value);
				}
			}
		}


		/// <summary>
		/// Tenta extrair valores de configuração e registrar nas propriedades apropriadas.
		/// Ignora qualquer configuração de conexão com o banco de dados, ou chaves não especificadas na classe.
		/// Não mantém armazenado a configuração não reconhecida.
		/// </summary>
		/// <param name="name">Nome da configuração. Ignora o tamanho das letras e espaços.</param>
		/// <param name="value">Valor da configuração.</param>
		private void Parse(string name, string value)
		{
			// Trimmed and lowercased, so " AllowOpenMultipleConnections" after "x=1; " matches too.
			switch (name.Trim().ToLower())
			{
				case "allow open multiple connections":
				case "allowopenmultipleconnections":
				case "allow_open_multiple_connections":
					Boolean valorConvertido = false;
					// Values that do not parse as a Boolean are ignored and keep the default true;
					// Boolean.TryParse accepts "true"/"false" in any case.
					if (Boolean.TryParse(value, out valorConvertido))
					{
						_AllowOpenMultipleConnections = valorConvertido;
					}
					break;
				default:
					break;
			}
		}
	}
}

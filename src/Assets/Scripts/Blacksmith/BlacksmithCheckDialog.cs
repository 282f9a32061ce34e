/*
 * Handles the confirmation step of equipment training. Open takes the chosen equipment and
 * training stone, looks up training rows for the current and next training value, and shows the
 * cost and how many stones remain. The dropdown index lowers the price in tenths and is sent with
 * the request. The Yes button posts the training request. OnComplete then writes the returned
 * stacks to the local databases, and either shows a failure message or passes the equipment on to
 * the direct stage.
 */
using common;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Blacksmith
{
	public class BlacksmithCheckDialog : MonoBehaviour
	{
		public Text titleText;
		public Text numberText;
		public Text moneyText;
		public BlacksmithGoodsFrame before;
		public BlacksmithGoodsFrame after;
		public Text beforeParameter;
		public Text afterParameter;
		public Text probabilityText;
		public Dropdown dropdown;
		[Header("Dialog")]
		[SerializeField]
		private BlacksmithDirectStage directStage;
		[SerializeField]
		private Dialog.ModalDialog modalDialog;

		private Equipment equipment;
		private TrainingStone trainingStone;

		private mst.mst_Training mstTrainingBefore;
		private mst.mst_Training mstTrainingAfter;
		/// <summary>
		/// Holds the dropdown index. SetPrice uses it to cut the cost in tenths, and it is sent to
		/// the server as the third training argument.
		/// </summary>
		private int useAddStone; //使用するか

		public void Open(Equipment equipment, TrainingStone trainingStone)
		{
			this.equipment = equipment;
			this.trainingStone = trainingStone;

			// Rows are looked up for the current value and the next one. The price comes from the
			// next row, so a training_value of 3 reads rows 3 and 4 and charges from row 4.
			this.mstTrainingBefore = ShopDatabase.GetTrainingAfter(equipment.training_value);
			this.mstTrainingAfter = ShopDatabase.GetTrainingAfter(equipment.training_value+1);
			// Every Open resets the dropdown to index 0, so each new confirmation starts at full
			// price.
			useAddStone = 0;
			this.dropdown.value = useAddStone;
			this.SetPrice();

			this.numberText.text = "残り: " + trainingStone.count + "個";

			this.before.SetInformation(equipment);
			this.after.SetInformation(equipment);

			this.gameObject.SetActive(true);
		}

		public void Close()
		{
			this.gameObject.SetActive(false);
		}

		public void OnClick_Dropdown()
		{
			AudioManager.instance.PlaySelect();
			this.useAddStone = dropdown.value;
			this.SetPrice();
		}

		private void SetPrice()
		{
			// Cost = floor(game_coin_1 × (10 − useAddStone) / 10). For example, 1000 with index 2
			// gives 1000 × 8 / 10 = 800, while index 0 keeps the full 1000.
			this.moneyText.text = "鍛錬費用: 銭 " + Mathf.FloorToInt( this.mstTrainingAfter.game_coin_1 * (10 - this.useAddStone) / 10f).ToCommaFormat();
		}

		private void SetParameter(Equipment equipment, bool isAfter)
		{
			if(equipment is Weapon)
			{
				Weapon weapon = equipment as Weapon;
				float atk_min = weapon.min_power * this.mstTrainingBefore.offense / 100f;
				float atk_max = weapon.max_power * this.mstTrainingBefore.offense / 100f;
				this.beforeParameter.text = "攻撃力: " + atk_min + " - " + atk_max;

				float aftAtkMin = weapon.min_power * this.mstTrainingAfter.offense / 100f;
				float aftAtkMax = weapon.max_power * this.mstTrainingAfter.offense / 100f;
				this.afterParameter.text = "攻撃力: " + aftAtkMin + " - " + aftAtkMax;
			}
		}

		public void OnClick_YesButton()
		{
			AudioManager.instance.PlayYes();

			send.send_Training sendData = new send.send_Training(
				trainingStone.mst_training_stone_id,
				(int)this.equipment.id,
				this.useAddStone
				);
			// The server reply arrives in OnComplete, and nothing local changes before then.
			MonoSingleton<HttpManager>.instance.Post<send.send_Training>(URL.TRAINING, sendData, this.OnComplete);
		}

		private void OnComplete(string json)
		{
			response.response_TrainingTraining res;
			if(!ResponseHelper.CheckResponse<response.response_TrainingTraining>(json,out res,modalDialog))
			{
				return;
			}

			// The stone stack is written before the status check, so the local stone count is
			// updated even when training fails.
			res.trn_training_stone_stack.update[0].UpsertDatabase();

			// Status 2 is handled as a failed training: the dialog closes, a message is shown, and
			// no equipment stack is written.
			if(res.training_result.status == 2)
			{
				this.Close();
				this.modalDialog.Message("鍛錬に失敗しました", "鍛錬失敗", OnClose);

				return;
			}

			// Each equipment stack that carries an update has its first entry written, and null
			// stacks are skipped.
			if(res.trn_weapon_stack.update!=null)
			{
				res.trn_weapon_stack.update[0].UpsertDatabase();
			}
			if(res.trn_guard_stack.update!=null)
			{

				res.trn_guard_stack.update[0].UpsertDatabase();
			}
			if(res.trn_accessory_stack.update!=null)
				{

					res.trn_accessory_stack.update[0].UpsertDatabase();
				}


			this.Close();
			// The stacks must be written before this call, because the success dialog reached
			// through the direct stage reads the trained equipment back from GoodsDatabase by id.
			this.directStage.Open(this.equipment);

		}
		private void OnClose(int n)
		{
			Debug.Log("ダイアログ閉じきった");
		}

		public void OnClick_NoButton()
		{
			AudioManager.instance.PlayNo();
			this.Close();
		}
	}
}
